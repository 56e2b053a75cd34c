using UnityEngine;

namespace Vuforia
{
    // Empty MonoBehaviour, so the user can add it to the inspector as a placeholder.
    // The full implementation is on CloudRecoAbstractBehaviour
    public class CloudRecoBehaviour : CloudRecoAbstractBehaviour
    {
        #region PRIVATE_MEMBER_VARIABLES
        #endregion PRIVATE_MEMBER_VARIABLES
    }
} // namespace Vuforia
