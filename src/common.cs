/*
 * Supplies the connection string named hospital from the application's configuration file.
 */
using System.Configuration;

public class common
{
    public static string connect()
    {
        // Throws NullReferenceException when no connection string named hospital is configured.
        return ConfigurationManager.ConnectionStrings["hospital"].ConnectionString;
    }
}
