// Stand-in for Zenject.IInitializable (Zenject): Initialize is called once the context has installed and injected everything.
namespace Zenject
{
    public interface IInitializable
    {
        void Initialize();
    }
}
