/*
 * Makes a WinForms RichTextBox create its native window from the RichEdit50W class. msftedit.dll
 * is loaded the first time a handle is created, and the window style bits are then adjusted for
 * scroll bars and border. WinForms reads CreateParams on every handle creation, so the library
 * check and the style edits run again whenever the handle is recreated.
 */
using System.Windows.Forms;
using System.Runtime.InteropServices;

/// <summary>
/// RichTextBox hosted on the RichEdit 5.0 control from Msftedit.dll.
/// </summary>
public class MyRichTextBox : RichTextBox
{
    /// <summary>
    /// The bitwise AND keeps only the bit that both forced values share, so testing against it
    /// detects any Forced scroll-bar setting.
    /// </summary>
    private const RichTextBoxScrollBars ForcedScrollBarsFlag = RichTextBoxScrollBars.ForcedHorizontal & RichTextBoxScrollBars.ForcedVertical;

    /// <summary>
    /// Static, so one library load serves every instance. The handle is never released.
    /// </summary>
    private static System.IntPtr moduleHandle = System.IntPtr.Zero;

    [DllImport("kernel32.dll", CharSet = CharSet.Auto, SetLastError = true)]
    static extern System.IntPtr LoadLibrary(string path);

    protected override System.Windows.Forms.CreateParams CreateParams
    {
        get
        {
            if (moduleHandle == System.IntPtr.Zero)
            {
                moduleHandle = LoadLibrary("msftedit.dll");
                // Any handle below 32 counts as failure and throws with the last Win32 error. If
                // the load returned zero, the field stays zero and the next handle creation tries
                // again.
                if ((long)moduleHandle < 32)
                {
                    throw new System.ComponentModel.Win32Exception(
                        Marshal.GetLastWin32Error(), "Could not load Msftedit.dll");
                }
            }

            CreateParams cp = base.CreateParams;
            // Replaces the window class chosen by the base RichTextBox, which is why msftedit.dll
            // has to be loaded first.
            cp.ClassName = "RichEdit50W";

            // Scroll-bar styles are only added for multiline boxes. A horizontal bar is added only
            // when WordWrap is off.
            if (this.Multiline)
            { //Must only be set here, obviously.
                if ((this.ScrollBars & RichTextBoxScrollBars.Horizontal) != 0 && !this.WordWrap)
                {
                    cp.Style |= 0x100000; //Add WS_HSCROLL
                    // For forced settings, ES_DISABLENOSCROLL keeps the bar visible but disabled
                    // instead of hiding it.
                    if ((this.ScrollBars & ForcedScrollBarsFlag) != 0)
                        cp.Style |= 0x2000; //Add ES_DISABLENOSCROLL
                }
                if ((this.ScrollBars & RichTextBoxScrollBars.Vertical) != 0)
                {
                    cp.Style |= 0x200000; //Add WS_VSCROLL
                    if ((this.ScrollBars & ForcedScrollBarsFlag) != 0)
                        cp.Style |= 0x2000; //Add ES_DISABLENOSCROLL
                }
            }
            //Remove border if requested
            if (BorderStyle.FixedSingle == this.BorderStyle && 0 != (cp.Style & 0x800000 /*WS_BORDER*/))
            {
                // With a FixedSingle border, the flat WS_BORDER is swapped for the sunken
                // client-edge style.
                cp.Style &= ~0x800000; //Remove WS_BORDER
                cp.ExStyle |= 0x200; //Add WS_EX_CLIENTEDGE
            }
            return cp;
        }
    }
}
