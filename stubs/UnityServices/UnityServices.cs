// Stand-in for Unity.Services.Core (Unity Gaming Services): initialization completes at once, offline.
using System.Threading.Tasks;

namespace Unity.Services.Core
{
    public static class UnityServices
    {
        public static Task InitializeAsync()
        {
            return Task.CompletedTask;
        }
    }
}
