// Stand-in for UnityEngine.UI.ToggleGroup: keeps at most one of its toggles on.
using System;
using System.Collections.Generic;

namespace UnityEngine.UI
{
    public class ToggleGroup : MonoBehaviour
    {
        [NonSerialized] List<Toggle> m_Toggles = new List<Toggle>();

        List<Toggle> toggles { get { return m_Toggles ?? (m_Toggles = new List<Toggle>()); } }

        public void RegisterToggle(Toggle toggle)
        {
            if (!toggles.Contains(toggle)) toggles.Add(toggle);
        }

        public void UnregisterToggle(Toggle toggle) { toggles.Remove(toggle); }

        public void NotifyToggleOn(Toggle toggle)
        {
            // A toggle not yet in the group is added here, whereas Unity's ToggleGroup throws an
            // ArgumentException.
            RegisterToggle(toggle);
            foreach (Toggle other in toggles.ToArray())
                if (other != toggle) other.isOn = false;
        }
    }
}
