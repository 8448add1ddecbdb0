// Stand-in for the Xft weapon-trail plug-in: the trail is not drawn; Init and Deactivate hide the
// trail's object and Activate shows it.
using UnityEngine;

namespace Xft
{
    public class XWeaponTrail : MonoBehaviour
    {
        public void Init() { gameObject.SetActive(false); }
        public void Activate() { gameObject.SetActive(true); }
        public void Deactivate() { gameObject.SetActive(false); }
    }
}
