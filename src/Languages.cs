/// <summary>
/// Languages of the text tables. Member names are the top-level keys of every table in
/// Resources/Language, and the order is the index stored in PlayerPrefs "language".
/// </summary>
public enum Languages
{
    Russian,
    English
}
