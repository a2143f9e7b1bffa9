/// <summary>
/// Three notification kinds; Base is zero, the default for an unassigned value.
/// </summary>
public enum TypeNotify
{
    Base,
    Link,
    Ranking
}
