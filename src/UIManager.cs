/// <summary>
/// Named by the chat scripts' using directives; nothing in it is called.
/// </summary>
public class UIManager
{
}

namespace SmartPlus
{
}

namespace Dalsalor.Util
{
}
