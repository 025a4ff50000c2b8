/*
 * Loads XML settings from the file named by the first argument into Fins.FinsSettings, then picks
 * the simulator, the imitation or the real IFins by two flags. Every trigger is printed; HalmData
 * and ELCamera triggers also get a wafer result, and ELCamera gets transport OK too. After
 * Connect, a message loop runs, and the connection is closed once it ends.
 */
using System;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using System.Xml.Serialization;
using FinsCom;

namespace FinsExample
{
    /// <summary>
    /// The caller's part: reads the settings, picks the IFins, answers its triggers until a line is typed.
    /// Run: mono FinsExample.exe FinsSettings.xml
    /// </summary>
    class Program
    {
        [STAThread]
        static void Main(string[] args)
        {
            FinsSettings.FileName = args[0];
            using (FileStream stream = File.OpenRead(FinsSettings.FileName))
            {
                Fins.FinsSettings = (FinsSettings)new XmlSerializer(typeof(FinsSettings)).Deserialize(stream);
            }
            FinsSettings settings = Fins.FinsSettings;

            IFins fins;
            // UseSimulator wins when both flags are set.
            if (settings.UseSimulator)
                fins = FinsSimulate.GetInstance(false);
            else if (settings.UseImitateFins)
                fins = ImitateFins.GetInstance(LastNumber(settings.FinsIP), LastNumber(settings.LocalIP));
            else
                fins = Fins.GetInstance(LastNumber(settings.FinsIP), LastNumber(settings.LocalIP));

            fins.Failure_Callback += (sender, e) => Print(e.EventType.ToString(), e);
            fins.Trig_Callback_Handle += (sender, e) => Print(e.EventType.ToString(), e);
            fins.Trig_Callback_HalmBIN += (sender, e) => Print("HalmBIN", e);
            fins.Trig_Callback_HalmData += (sender, e) =>
            {
                Print("HalmData", e);
                // Answers from inside the callback, echoing the trigger's wafer ids and bin
                // number.
                fins.SetWaferResult(SendedEventType.PositionCam, e.WaferIdAry, 0, 0, 0, 0, e.BinNumber, 1);
            };
            fins.Trig_Callback_ELCamera += (sender, e) =>
            {
                Print("ELCamera", e);
                fins.SetWaferResult(SendedEventType.InspectionCam, e.WaferIdAry, 0, 0, 0, 0, e.BinNumber, 1);
                fins.SetTransportOK(SendedEventType.InspectionCam);
            };

            // The result is only printed; the loop runs even if connecting failed.
            bool connected = fins.Connect(settings.FinsIP, settings.FinsPort, settings.LocalIP, settings.LocalPort);
            Console.WriteLine("Connected: " + connected);

            // The message loop runs until a line is typed or standard input ends
            SynchronizationContext ui = new WindowsFormsSynchronizationContext();
            // The reader thread posts ExitThread to the main thread's context so the loop ends on
            // its own thread; being a background thread, it never keeps the process alive.
            new Thread(() => { Console.ReadLine(); ui.Post(state => Application.ExitThread(), null); }) { IsBackground = true }.Start();
            Application.Run();
            fins.Close();
        }

        /// <summary>
        /// Uses the part after the last dot as the node number, so an address ending in .12 gives
        /// 12; byte.Parse throws if that part is above 255.
        /// </summary>
        private static byte LastNumber(string ip)
        {
            return byte.Parse(ip.Substring(ip.LastIndexOf('.') + 1));
        }

        private static void Print(string eventType, WaferInfoArgs e)
        {
            Console.WriteLine("{0} id {1} bin {2}", eventType, e.WaferIdStr, e.BinNumber);
        }
    }
}
