// Stand-in for Microsoft.mshtml, the COM interop assembly of Internet Explorer's HTML document,
// which no package registry serves. It declares only the members PelroVel-Video calls, as the
// dispatch interfaces of the real IHTMLDocument2 and IHTMLWindow2 (same interface ids), so on
// Windows a WebBrowser's Document casts to them and the calls reach the page by member name.
using System.Runtime.InteropServices;

namespace mshtml
{
    [ComImport, Guid("332C4425-26CB-11D0-B483-00C04FD90119"), InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface IHTMLDocument2
    {
        IHTMLWindow2 parentWindow { get; }
    }

    [ComImport, Guid("332C4427-26CB-11D0-B483-00C04FD90119"), InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface IHTMLWindow2
    {
        object execScript(string code, string language);
    }
}
