/*
 * Declares an empty singleton manager with only a default constructor.
 */
namespace Local
{
    public class ServerTestManager : Singleton<ServerTestManager>
    {
        public ServerTestManager()
        {
        }
    }
}
