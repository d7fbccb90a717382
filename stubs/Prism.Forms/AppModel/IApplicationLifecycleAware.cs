// Stand-in for Prism.Forms (Prism.AppModel.IApplicationLifecycleAware): told when the app sleeps and resumes.
namespace Prism.AppModel
{
    public interface IApplicationLifecycleAware
    {
        void OnResume();

        void OnSleep();
    }
}
