// Stand-in for the framework's SystemDevice namespace (outside the project), which ATS48ParameterManager aliases.
namespace SystemDevice
{
    public static class SystemDeviceIds
    {
    }
}
