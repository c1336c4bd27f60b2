// Stand-in for Topshelf, which no registry serves: how a console-hosted service ended.
namespace Topshelf
{
    public enum TopshelfExitCode
    {
        Ok,
        AbnormalExit
    }
}
