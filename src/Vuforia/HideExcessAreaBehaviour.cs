using UnityEngine;

namespace Vuforia
{
    /// A custom handler that implements the HideExcessAreaAbstractBehaviour functionalities.
    public class HideExcessAreaBehaviour : HideExcessAreaAbstractBehaviour
    {
        #region PRIVATE_MEMBER_VARIABLES
        #endregion PRIVATE_MEMBER_VARIABLES
    }
}
