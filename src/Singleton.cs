/// <summary>
/// Plain singleton: Instance is one object of T, made on first access.
/// </summary>
public static class Singleton<T> where T : class, new() {
    static T instance = null;

    public static T Instance {
        get {
            if (instance == null) {
                instance = new T();
            }
            return instance;
        }
    }
}
