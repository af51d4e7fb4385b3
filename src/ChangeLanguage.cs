/// <summary>
/// Invoked by Language.Current when the language changes.
/// </summary>
public delegate void ChangeLanguage();
