/*
 * Tests FinsSimulate the way its caller runs it. The Simulator fixture gets the instance and calls
 * Connect on its own STA thread, then keeps that thread in a WinForms message loop. Tests change
 * the window's controls through OnUi, which runs each change on that thread. They take the
 * HalmData and Handle events from two queues, which fill on whatever thread raises the events. All
 * tests share one fixture, so each test sets the window values it depends on.
 */
using System;
using System.Collections.Concurrent;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using FinsCom;
using Xunit;

namespace FinsTCP.Tests
{
    /// <summary>
    /// The simulator as the caller runs it: FinsSimulate.GetInstance and Connect on a thread with a WinForms message loop.
    /// </summary>
    public class Simulator : IDisposable
    {
        public IFins Fins;
        public WindowFinsSimulate Window;
        public readonly BlockingCollection<WaferInfoArgs> HalmData = new BlockingCollection<WaferInfoArgs>();
        public readonly BlockingCollection<WaferInfoArgs> Handle = new BlockingCollection<WaferInfoArgs>();
        private readonly Thread _uiThread;

        public Simulator()
        {
            // shown is set in finally, so the constructor returns even when GetInstance, Connect
            // or the form lookup throws; Window then stays null and the check below reports it.
            ManualResetEventSlim shown = new ManualResetEventSlim();
            _uiThread = new Thread(() =>
            {
                try
                {
                    Fins = FinsSimulate.GetInstance(false);
                    Fins.Trig_Callback_HalmData += (s, e) => HalmData.Add(e);
                    Fins.Trig_Callback_Handle += (s, e) => Handle.Add(e);
                    Fins.Connect("127.0.0.1", 0, "127.0.0.1", 0);
                    // Single throws unless exactly one WindowFinsSimulate is open, so the fixture
                    // expects Connect to have opened it.
                    Window = Application.OpenForms.OfType<WindowFinsSimulate>().Single();
                }
                finally
                {
                    shown.Set();
                }
                // No form is passed, so Application.Run keeps the message loop going until Dispose
                // calls Application.ExitThread.
                Application.Run();
            });
            _uiThread.SetApartmentState(ApartmentState.STA);
            _uiThread.Start();
            shown.Wait();
            if (Window == null)
                throw new InvalidOperationException("The simulator's window did not open");
        }

        /// <summary>
        /// Window.Invoke runs read on the UI thread and blocks until it returns, so a test can
        /// assign a control inside it and get the assigned value back.
        /// </summary>
        public T OnUi<T>(Func<T> read)
        {
            return (T)Window.Invoke(read);
        }

        public void Dispose()
        {
            // Close and ExitThread run on the UI thread, closing the link first; Join then waits
            // for the thread to leave Application.Run.
            Window.Invoke(new Action(() =>
            {
                Fins.Close();
                Application.ExitThread();
            }));
            _uiThread.Join();
        }
    }

    public class FinsSimulateTests : IClassFixture<Simulator>
    {
        private readonly Simulator _sim;

        public FinsSimulateTests(Simulator sim)
        {
            _sim = sim;
        }

        [Fact]
        public void PositionTrigger_RaisesHalmDataWithTheWindowsId_ThenCountsItUp()
        {
            // not what an earlier run saved
            _sim.OnUi(() => _sim.Window.numCV1Time.Value = _sim.Window.numPhotoTime.Value = 100);
            // Hex bytes 31 to 39 and 30 are the ASCII digits "1234567890", which is the ID the
            // event must carry; afterwards the last byte counts up from 30 to 31.
            _sim.OnUi(() => _sim.Window.txtWaferID.Text = "31 32 33 34 35 36 37 38 39 30");
            _sim.OnUi(() => { _sim.Window.btnPositionTrigger.PerformClick(); return 0; });

            Assert.Equal("1234567890", Wait.For(_sim.HalmData, x => true).WaferIdStr);
            Wait.Until(() => _sim.OnUi(() => _sim.Window.txtWaferID.Text) == "31 32 33 34 35 36 37 38 39 31");
        }

        [Fact]
        public void PositionTrigger_TakesAnIdEditedToAnOddNumberOfDigits()
        {
            _sim.OnUi(() => _sim.Window.numCV1Time.Value = 100);
            _sim.OnUi(() => _sim.Window.txtWaferID.Text = "31 32 33 34 35 36 37 38 39 30");
            _sim.OnUi(() =>
            {
                // The click and the edit to a trailing odd digit run in one Invoke, so the window
                // handles nothing between them; the event must still carry the ID as it stood at
                // the click.
                _sim.Window.btnPositionTrigger.PerformClick();
                return _sim.Window.txtWaferID.Text = "31 32 33 34 35 36 37 38 39 3";
            });

            Assert.Equal("1234567890", Wait.For(_sim.HalmData, x => true).WaferIdStr);
            Wait.Until(() => _sim.OnUi(() => _sim.Window.txtWaferID.Text) == "31 32 33 34 35 36 37 38 39 31");
        }

        [Fact]
        public void OK_RaisesHandleOK()
        {
            // The button is looked up by its Name among the form's controls.
            _sim.OnUi(() => { ((Button)_sim.Window.Controls["btnOK"]).PerformClick(); return 0; });
            Assert.Equal(ReceivedEventType.Handle_OK, Wait.For(_sim.Handle, x => true).EventType);
        }

        [Fact]
        public void SetWaferResult_ShowsTheCameraIdThePlcGets()
        {
            byte[] id = new byte[10];
            // The two calls differ only in camera type, and the labels must then show camera IDs
            // 00 and 01; the labels are read at once, with no waiting.
            _sim.Fins.SetWaferResult(SendedEventType.PositionCam, id, 0, 0, 0, 0, 1, 1);
            _sim.Fins.SetWaferResult(SendedEventType.InspectionCam, id, 0, 0, 0, 0, 1, 1);

            Assert.Contains("CameID = 00", _sim.OnUi(() => _sim.Window.lblPositionResult.Text));
            Assert.Contains("CameID = 01", _sim.OnUi(() => _sim.Window.lblInspectionResult.Text));
        }
    }
}
