using UnityEngine;

namespace Vuforia
{
    /// <summary>
    /// A custom handler that implements the ImageTarget functionalities.
    /// </summary>
    public class ImageTargetBehaviour : ImageTargetAbstractBehaviour
    {
        #region PRIVATE_MEMBER_VARIABLES
        #endregion PRIVATE_MEMBER_VARIABLES
    }
}
