/// <summary>
/// Declares a parameterless void callback type outside any namespace.
/// </summary>
public delegate void printPropertiesChanged();
