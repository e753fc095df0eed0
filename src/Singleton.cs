/// <summary>
/// Base of the plain (non-component) singletons: T.Instance is one lazily created T.
/// </summary>
public class Singleton<T> where T : class, new()
{
    private static T instance;

    /// <summary>The one T, created on first use.</summary>
    public static T Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new T();
            }

            return instance;
        }
    }
}
