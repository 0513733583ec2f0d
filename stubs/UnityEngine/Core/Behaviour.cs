// Stand-in for UnityEngine.Behaviour (Unity can't be had here): a component that can be turned on and off.
namespace UnityEngine
{
    public class Behaviour : Component
    {
        bool m_Enabled = true;

        public bool enabled
        {
            get { return m_Enabled; }
            set
            {
                if (m_Enabled == value) return;
                m_Enabled = value;
                if (m_GameObject != null) GameObject.Sync(this);
            }
        }
    }
}
