// Stand-in for the framework's SystemDevice namespace (outside the project), which 007 aliases.
namespace SystemDevice
{
    public static class SystemDeviceIds
    {
    }
}
