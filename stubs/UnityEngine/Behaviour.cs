// Stand-in for UnityEngine.Behaviour: a component that can be enabled or disabled.
namespace UnityEngine
{
    public class Behaviour : Component
    {
        bool enabledFlag = true;

        /// <summary>
        /// Sets the flag without calling Engine.EnabledChanged, unlike enabled's setter.
        /// </summary>
        internal void SetEnabledRaw(bool value)
        {
            enabledFlag = value;
        }

        public bool enabled
        {
            get { return enabledFlag; }
            set
            {
                if (enabledFlag == value)
                {
                    return;
                }
                enabledFlag = value;
                Engine.EnabledChanged(this);
            }
        }

    }
}
