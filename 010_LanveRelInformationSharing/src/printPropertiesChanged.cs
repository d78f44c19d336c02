/// <summary>
/// Parameterless callback delegate with no return value, declared outside any namespace.
/// </summary>
public delegate void printPropertiesChanged();
