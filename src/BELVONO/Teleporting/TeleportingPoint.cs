using BELVONO.Input;
using UnityEngine;

namespace BELVONO.Teleporting
{
    /// <summary>
    /// Watches the player's feet: Enter when they come within radius, Stay every frame they are
    /// within (the entering frame included), Exit when they leave. Distance is measured on the
    /// floor plane, so the point's height does not matter.
    /// </summary>
    public class TeleportingPoint : MonoBehaviour
    {
        public delegate void TeleportingPointDelegate(Player player);

        public event TeleportingPointDelegate OnPlayerEnter;
        public event TeleportingPointDelegate OnPlayerStay;
        public event TeleportingPointDelegate OnPlayerExit;

        [SerializeField] private float radius = 0.5f;

        private bool playerInside;

        private void Update()
        {
            Player player = Player.Instance;
            if (!player)
            {
                return;
            }

            Vector3 offset = player.FeetPosition - transform.position;
            offset.y = 0f;
            bool inside = offset.magnitude <= radius;

            if (inside && !playerInside)
            {
                playerInside = true;
                OnPlayerEnter?.Invoke(player);
            }
            else if (!inside && playerInside)
            {
                playerInside = false;
                OnPlayerExit?.Invoke(player);
            }

            if (inside)
            {
                OnPlayerStay?.Invoke(player);
            }
        }
    }
}
