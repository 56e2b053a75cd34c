using UnityEngine;

namespace Vuforia
{
    // Empty MonoBehaviour, so the user can add it to the inspector as a placeholder.
    // The full implementation is on BackgroundPlaneAbstractBehaviour
    public class BackgroundPlaneBehaviour : BackgroundPlaneAbstractBehaviour
    {
        #region PRIVATE_MEMBER_VARIABLES
        #endregion PRIVATE_MEMBER_VARIABLES
    }
}
