// Stand-in for the AR tracker: its other behaviours, configuration and component factory.
using System;
using UnityEngine;

namespace Vuforia
{
    /// <summary>
    /// All these behaviours are empty in this stub; in the tracker library they carry their
    /// tracking features.
    /// </summary>
    public abstract class BackgroundPlaneAbstractBehaviour : MonoBehaviour { }
    public abstract class CloudRecoAbstractBehaviour : MonoBehaviour { }
    public abstract class HideExcessAreaAbstractBehaviour : MonoBehaviour { }
    public abstract class MaskOutAbstractBehaviour : MonoBehaviour { }
    public abstract class VirtualButtonAbstractBehaviour : MonoBehaviour { }
    public abstract class TurnOffAbstractBehaviour : MonoBehaviour { }
    public abstract class WordAbstractBehaviour : MonoBehaviour { }
    public abstract class TextRecoAbstractBehaviour : MonoBehaviour { }

    public class MaskOutBehaviour : MaskOutAbstractBehaviour { }
    public class VirtualButtonBehaviour : VirtualButtonAbstractBehaviour { }
    public class TurnOffBehaviour : TurnOffAbstractBehaviour { }
    public class MultiTargetBehaviour : MultiTargetAbstractBehaviour { }
    public class WordBehaviour : WordAbstractBehaviour { }
    public class TextRecoBehaviour : TextRecoAbstractBehaviour { }
    public class ObjectTargetBehaviour : ObjectTargetAbstractBehaviour { }
    public class VuMarkBehaviour : VuMarkAbstractBehaviour { }

    public abstract class VuforiaAbstractConfiguration : ScriptableObject { }
    public class VuforiaConfiguration : VuforiaAbstractConfiguration { }

    public interface IBehaviourComponentFactory
    {
        MaskOutAbstractBehaviour AddMaskOutBehaviour(GameObject gameObject);
        VirtualButtonAbstractBehaviour AddVirtualButtonBehaviour(GameObject gameObject);
        TurnOffAbstractBehaviour AddTurnOffBehaviour(GameObject gameObject);
        ImageTargetAbstractBehaviour AddImageTargetBehaviour(GameObject gameObject);
        MultiTargetAbstractBehaviour AddMultiTargetBehaviour(GameObject gameObject);
        CylinderTargetAbstractBehaviour AddCylinderTargetBehaviour(GameObject gameObject);
        WordAbstractBehaviour AddWordBehaviour(GameObject gameObject);
        TextRecoAbstractBehaviour AddTextRecoBehaviour(GameObject gameObject);
        ObjectTargetAbstractBehaviour AddObjectTargetBehaviour(GameObject gameObject);
        VuMarkAbstractBehaviour AddVuMarkBehaviour(GameObject gameObject);
        VuforiaAbstractConfiguration CreateVuforiaConfiguration();
    }

    public static class BehaviourComponentFactory
    {
        public static IBehaviourComponentFactory Instance { get; set; }
    }

    [AttributeUsage(AttributeTargets.Method)]
    public class FactorySetter : Attribute { }
}
