namespace TorroVia.Core.Enums
{
    public enum BrowserType
    {
        Chrome
    }
}
