// Stand-in for the platform SDK (Galaxy.Api): the scripts only import its namespace.
namespace Galaxy.Api
{
    public class GalaxyInstance
    {
    }
}
