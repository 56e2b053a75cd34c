using UnityEngine;

namespace Vuforia
{
    /// <summary>
    /// A custom handler that implements the CylinderTarget functionalities.
    /// </summary>
    public class CylinderTargetBehaviour : CylinderTargetAbstractBehaviour
    {
        #region PRIVATE_MEMBER_VARIABLES
        #endregion PRIVATE_MEMBER_VARIABLES
    }
}
