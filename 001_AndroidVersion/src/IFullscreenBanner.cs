/*
 * Declares members to start, check readiness, reload (optionally forced), and await a
 * bool-returning ShowTime.
 */
using System.Threading.Tasks;

namespace AndroidVersion
{
    public interface IFullscreenBanner
    {
        void Start();
        bool Ready();
        void TryReload(bool force = false);
        Task<bool> ShowTime();
    }
}
