/*
 * Drives WiaAutomation.GetImageFromUI, whose ImageFileName event lets the handler pick the target
 * file from the offered extension or skip saving. The saved files are checked by their first
 * bytes. ModalWindow lets a test that opens a modal window finish by closing that window from a
 * Windows Forms timer.
 */
using System;
using System.IO;
using System.Windows.Forms;
using Teldatia.Common.Win32.WIA;
using Xunit;

public class WiaTests
{
    static byte[] Head(string file, int count)
    {
        byte[] head = new byte[count];
        Array.Copy(File.ReadAllBytes(file), head, count);
        return head;
    }

    [Fact]
    public void AcquiredImageIsSavedWhereTheHandlerSaysInTheChosenFormat()
    {
        WiaAutomation wia = new WiaAutomation();
        string file = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
        string extension = null;
        // The handler is the only place the target name is set. It keeps the offered extension so
        // the test can find the file under that same name.
        wia.ImageFileName += (sender, e) => { extension = e.ImageExentension; e.ImageFileName = file + e.ImageExentension; };
        Assert.True(wia.GetImageFromUI());
        Assert.Equal(".JPG", extension);
        // JPG is the default format, and the file must begin with the JPEG signature bytes.
        Assert.Equal(new byte[] { 0xFF, 0xD8, 0xFF }, Head(file + ".JPG", 3));

        wia.ImageFormat = WiaAutomation.ImageFormats.PNG;
        Assert.True(wia.GetImageFromUI());
        // Choosing PNG changes the offered extension to .PNG, and the file must begin with the PNG
        // signature.
        Assert.Equal(new byte[] { 0x89, (byte)'P', (byte)'N', (byte)'G' }, Head(file + ".PNG", 4));
        // The systems the tests run on report a version of 6 or above.
        Assert.True(WiaAutomation.Available);
    }

    [Fact]
    public void SkipOrAnEmptyFileNameSavesNothing()
    {
        WiaAutomation wia = new WiaAutomation();
        string file = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
        bool skip = true;
        // The first call sets Skip with a real name, and the second clears Skip but gives an empty
        // name. Both return true, and neither writes the file.
        wia.ImageFileName += (sender, e) => { e.Skip = skip; e.ImageFileName = skip ? file : ""; };
        Assert.True(wia.GetImageFromUI());
        skip = false;
        Assert.True(wia.GetImageFromUI());
        Assert.False(File.Exists(file));
    }

    [Fact]
    public void WithoutSubscriberAnErrorBoxIsShownAndFalseReturned()
    {
        bool result = true;
        // With no handler the call shows an error box captioned Abbruch and returns false;
        // ModalWindow closes that box so the call can return.
        Form box = ModalWindow.CloseWhenShown(() => result = new WiaAutomation().GetImageFromUI());
        Assert.False(result);
        Assert.Equal("Abbruch", box.Text);
    }
}

static class ModalWindow
{
    /// <summary>
    /// Makes a call that opens a modal window, hands it to whileShown, closes it once it shows, and returns it.
    /// </summary>
    public static Form CloseWhenShown(Action call, Action<Form> whileShown = null)
    {
        Form shown = null;
        // A Windows Forms timer ticks through this thread's message loop. The modal window's own
        // loop keeps that loop running while call blocks.
        Timer timer = new Timer { Interval = 200 };
        timer.Tick += (sender, e) =>
        {
            // The first open form is taken as the one the call showed. The timer stops first, so
            // this runs only once.
            if (Application.OpenForms.Count > 0)
            {
                timer.Stop();
                shown = Application.OpenForms[0];
                whileShown?.Invoke(shown);
                shown.Close();
            }
        };
        timer.Start();
        call();
        // Null if no form opened during the call.
        return shown;
    }
}
