/*
 * In Awake, ComponentFactoryStarterBehaviour uses reflection to find its own instance methods
 * marked with FactorySetter and invokes each one as a parameterless Action. The one marked method
 * installs a VuforiaBehaviourComponentFactory as BehaviourComponentFactory.Instance. That factory
 * answers each request for an abstract Vuforia behaviour by adding the matching concrete component
 * to the given GameObject. Component requests made before this Awake runs are not served by this
 * factory.
 */
using UnityEngine;
using System;
using System.Linq;
using System.Collections.Generic;
using System.Reflection;

namespace Vuforia
{
    /// <summary>
    /// Must sit on a GameObject in the loaded scene for its Awake to run and install the factory.
    /// </summary>
    public class ComponentFactoryStarterBehaviour : MonoBehaviour
    {
        #region unity_methods
        private void Awake()
        {
            // we need to use reflection to get
            // iOS-version-specific methods & attributes
            // BindingFlags are explicitly provided just in order to make sure
            // nothing's messed up with defaults
            var bindingFlags = (
                BindingFlags.NonPublic | 
                BindingFlags.Instance | 
                BindingFlags.DeclaredOnly);

            // DeclaredOnly restricts the search to methods declared on this exact type, leaving
            // out inherited ones. Non-public and public instance methods are gathered into one
            // list before scanning for the attribute.
            var methods = GetType().GetMethods(bindingFlags).ToList();
            methods.AddRange(GetType().GetMethods(BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly));
            foreach (var method in methods)
            {
                var attrs = method.GetCustomAttributes(true);
                foreach (var attr in attrs)
                {
                    if (attr is FactorySetter)
                    {
                        // Binds each marked method to this instance as an Action, so any marked
                        // method must take no arguments and return void.
                        var action = Delegate.CreateDelegate(
                            typeof(Action), this, method) as Action;

                        if (action != null)
                        {
                            action();
                        }
                    }
                }
            }
        }
        #endregion // unity_methods


        #region iOS_custom_factory
        /// <summary>
        /// A custom BehaviourComponentFactory that points to Vuforia's implementation
        /// of the AddBehaviourComponent family of methods.
        /// We are hijacking the factory with FactorySetter attribute
        /// </summary>
        [FactorySetter]
        void SetBehaviourComponentFactory()
        {
            Debug.Log("Setting BehaviourComponentFactory");
            // Replaces the instance shared through BehaviourComponentFactory.Instance, so later
            // component requests made through that class reach the factory below.
            BehaviourComponentFactory.Instance =
                new VuforiaBehaviourComponentFactory();
        }
        #endregion // iOS_custom_factories
    }

    /// <summary>
    /// A custom BehaviourComponentFactory that points to Vuforia's implementation
    /// of the AddBehaviourComponent family of methods.
    /// We are hijacking the factory with FactorySetter attribute
    /// </summary>
    public class VuforiaBehaviourComponentFactory : IBehaviourComponentFactory
    {
        /// <summary>
        /// Each Add method adds the concrete subclass and returns it typed as its abstract base.
        /// This matches the return types that IBehaviourComponentFactory declares.
        /// </summary>
        public MaskOutAbstractBehaviour AddMaskOutBehaviour(GameObject gameObject)
        {
            return gameObject.AddComponent<MaskOutBehaviour>();
        }

        public VirtualButtonAbstractBehaviour AddVirtualButtonBehaviour(
            GameObject gameObject)
        {
            return gameObject.AddComponent<VirtualButtonBehaviour>();
        }

        public TurnOffAbstractBehaviour AddTurnOffBehaviour(GameObject gameObject)
        {
            return gameObject.AddComponent<TurnOffBehaviour>();
        }

        public ImageTargetAbstractBehaviour AddImageTargetBehaviour(
            GameObject gameObject)
        {
            return gameObject.AddComponent<ImageTargetBehaviour>();
        }

        public MultiTargetAbstractBehaviour AddMultiTargetBehaviour(
            GameObject gameObject)
        {
            return gameObject.AddComponent<MultiTargetBehaviour>();
        }

        public CylinderTargetAbstractBehaviour AddCylinderTargetBehaviour(
            GameObject gameObject)
        {
            return gameObject.AddComponent<CylinderTargetBehaviour>();
        }

        public WordAbstractBehaviour AddWordBehaviour(GameObject gameObject)
        {
            return gameObject.AddComponent<WordBehaviour>();
        }

        public TextRecoAbstractBehaviour AddTextRecoBehaviour(GameObject gameObject)
        {
            return gameObject.AddComponent<TextRecoBehaviour>();
        }

        public ObjectTargetAbstractBehaviour AddObjectTargetBehaviour(
            GameObject gameObject)
        {
            return gameObject.AddComponent<ObjectTargetBehaviour>();
        }

        public VuMarkAbstractBehaviour AddVuMarkBehaviour(GameObject gameObject)
        {
            return gameObject.AddComponent<VuMarkBehaviour>();
        }

        public VuforiaAbstractConfiguration CreateVuforiaConfiguration()
        {
            // Creates a fresh VuforiaConfiguration ScriptableObject in memory on each call.
            return ScriptableObject.CreateInstance<VuforiaConfiguration>();
        }
    }
} // namespace Vuforia
