// Test helper: runs the program's windows on one UI thread with a message loop, answers the modal
// windows they open (the program's message box by its OK or cancel button, other dialogs by a
// handler the test sets) and reads and calls the forms' private members; moves the real pointer
// (xdotool) and starts a window manager (openbox) on the display for the window's maximise and minimise.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows.Forms;
using TelreLio.Forms;

public static class FormsUi
{
    private static Control marshal;
    private static readonly HashSet<Form> handled = new HashSet<Form>();

    /// <summary>Messages of the program's message boxes, in the order they were shown.</summary>
    public static readonly List<string> Messages = new List<string>();

    /// <summary>The answer given to the program's message boxes: Yes clicks OK, No clicks cancel.</summary>
    public static DialogResult Answer = DialogResult.Yes;

    /// <summary>Called once for each other modal window when it shows.</summary>
    public static Action<Form> Handler;

    [DllImport("__Internal")]
    private static extern int mono_runtime_set_main_args(int argc, string[] argv);

    private static void Start()
    {
        if (marshal != null)
            return;
        // The program finds Images/ and Forms/ through Application.StartupPath, which Mono takes from the
        // process's first argument (here the test runner): it is set to the program in the test folder.
        mono_runtime_set_main_args(1, new[] { Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "TelreLio.exe") });
        ManualResetEvent ready = new ManualResetEvent(false);
        Thread thread = new Thread(() =>
        {
            Control control = new Control();
            control.CreateControl();
            marshal = control;
            System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer { Interval = 100 };
            timer.Tick += (s, e) => AnswerModals();
            timer.Start();
            ready.Set();
            while (true)
                Application.Run();   // MainForm's close calls Application.Exit: the loop starts again
        });
        thread.IsBackground = true;
        thread.SetApartmentState(ApartmentState.STA);
        thread.Start();
        ready.WaitOne();
    }

    private static void AnswerModals()
    {
        foreach (Form form in Application.OpenForms.Cast<Form>().ToList())
        {
            if (!form.Visible || !form.Modal || !handled.Add(form))
                continue;
            if (form is DialogForm)
            {
                Messages.Add(form.Controls["lbMessage"].Text);
                Button button = (Button)form.Controls[Answer == DialogResult.Yes ? "btnOK" : "btnCancel"];
                button.PerformClick();
            }
            else if (Handler != null)
            {
                // later, so that a message box the handler brings up finds this tick over
                Action<Form> handler = Handler;
                form.BeginInvoke(new MethodInvoker(() => handler(form)));
            }
        }
    }

    public static void Run(Action action)
    {
        Start();
        Exception error = null;
        marshal.Invoke(new MethodInvoker(() =>
        {
            try { action(); }
            catch (Exception ex) { error = ex; }
        }));
        if (error != null)
            throw new Exception("on the UI thread: " + error.Message, error);
    }

    public static T Run<T>(Func<T> func)
    {
        T result = default(T);
        Run(() => { result = func(); });
        return result;
    }

    /// <summary>Lets the UI thread work for the given time (timers, delayed loading).</summary>
    public static void Wait(int milliseconds)
    {
        Thread.Sleep(milliseconds);
        Run(() => { });
    }

    public static T Get<T>(object target, string field)
    {
        return (T)target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).GetValue(target);
    }

    public static void Set(object target, string field, object value)
    {
        target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).SetValue(target, value);
    }

    public static object Call(object target, string method, params object[] args)
    {
        MethodInfo m = target.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public);
        return m.Invoke(target, args);
    }

    /// <summary>Hands a key to the form as Windows would before any control sees it.</summary>
    public static bool Key(Form form, Keys keys)
    {
        Message msg = new Message();
        MethodInfo m = typeof(Form).GetMethod("ProcessCmdKey", BindingFlags.Instance | BindingFlags.NonPublic);
        return (bool)m.Invoke(form, new object[] { msg, keys });
    }

    /// <summary>Runs xdotool with the arguments (the real pointer and buttons) and waits for it.</summary>
    public static void Pointer(string arguments)
    {
        using (System.Diagnostics.Process xdotool = System.Diagnostics.Process.Start(
            new System.Diagnostics.ProcessStartInfo("xdotool", arguments) { UseShellExecute = false }))
        {
            if (!xdotool.WaitForExit(5000))
                xdotool.Kill();
            Require(xdotool.WaitForExit(1000) && xdotool.ExitCode == 0, "xdotool " + arguments);
        }
    }

    /// <summary>Starts openbox on the display and waits until it runs; disposing ends it.</summary>
    /// <remarks>Mono's X11 driver reads the 32-bit atoms of _NET_WM_STATE 4 bytes apart, but Xlib hands
    /// them 8 bytes apart on 64-bit machines, so it sees only the first half of the list: with openbox's
    /// plain [MAXIMIZED_VERT, MAXIMIZED_HORZ] a maximised form still reads Normal. Openbox told to draw
    /// no frame (the borderless MainForm has none anyway) adds a third atom, and both are seen.</remarks>
    public static IDisposable WindowManager()
    {
        string started = Path.Combine(Path.GetTempPath(), "openbox-" + Guid.NewGuid().ToString("N"));
        File.WriteAllText(started + ".xml", "<openbox_config xmlns=\"http://openbox.org/3.4/rc\"><applications>"
            + "<application class=\"*\"><decor>no</decor></application></applications></openbox_config>");
        System.Diagnostics.Process openbox = System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo("openbox",
            "--sm-disable --config-file " + started + ".xml --startup \"touch " + started + "\"") { UseShellExecute = false, RedirectStandardError = true });
        openbox.ErrorDataReceived += (s, e) => { };   // its notes (no menu file) stay out of the test output
        openbox.BeginErrorReadLine();
        for (int i = 0; i < 50 && !File.Exists(started); i++)
            Thread.Sleep(100);
        Require(File.Exists(started), "openbox did not start");
        File.Delete(started);
        File.Delete(started + ".xml");
        return new Ending(() =>
        {
            openbox.Kill();
            openbox.WaitForExit(5000);
            openbox.Dispose();
        });
    }

    private static void Require(bool condition, string message)
    {
        if (!condition)
            throw new InvalidOperationException(message);
    }

    private class Ending : IDisposable
    {
        private readonly Action end;
        public Ending(Action end) { this.end = end; }
        public void Dispose() { end(); }
    }
}
