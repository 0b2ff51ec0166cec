/*
 * Keeps a process-wide Android application object that holds a bounded in-memory log and reports
 * free memory. The platform creates it and calls OnCreate, which stores the instance that
 * getInstance returns. Both log writers append timestamped lines to one shared queue, created on
 * first use. ReadAllLog returns those lines under a version and memory header, and can empty the
 * queue.
 */
using System;
using System.Collections.Generic;
using Android.App;
using Android.Runtime;
using Android.Content;
using System.Linq;

namespace AppContainer
{
    [Application]
    public class AppGlobal : Android.App.Application
    {
        /// <summary>
        /// Set only in OnCreate, so getInstance returns null until the platform has created the
        /// application.
        /// </summary>
        private static AppGlobal singleton;

        Queue<string> LogQueue;
        /// <summary>
        /// The queue's capacity argument only presizes it; the check before each enqueue is what
        /// enforces this cap.
        /// </summary>
        private const int MaxRigheLog = 300;


        public AppGlobal(IntPtr handle, JniHandleOwnership ownerShip): base(handle, ownerShip) { }


        //---------- public method ----------------------
        public static AppGlobal getInstance()
        {
            return singleton;
        }

        public override void OnCreate()
        {
            base.OnCreate();
            singleton = this;
        }

        // versione install
        public string AppVersion { get; set; }
        
        //---------- private method ----------------------
        private void Inizializza()
        {
            LogQueue = new Queue<string>(MaxRigheLog);
        }

        public void WriteInfoLog(string testo)
        {
            if (LogQueue == null)
            {
                Inizializza();
            }

            // Drops the oldest line first, so the count never exceeds 300.
            if (LogQueue.Count >= MaxRigheLog)
            {
                LogQueue.Dequeue();
            }
            // Each line reads day-month|time|level|text.
            LogQueue.Enqueue(DateTime.Now.ToString("dd-MMM|HH:mm:ss") + "|Info|" + testo);
        }

        public void WriteErrorLog(string testo)
        {
            if (LogQueue == null)
            {
                Inizializza();
            }

            if (LogQueue.Count >= MaxRigheLog)
            {
                LogQueue.Dequeue();
            }
            LogQueue.Enqueue(DateTime.Now.ToString("dd-MMM|HH:mm:ss") + "|Error|" + testo);
        }


        public List<string> ReadAllLog(bool cancella)
        {
            if (LogQueue == null)
            {
                Inizializza();
            }

            List<string> righe = new List<string>();
            if (LogQueue.Count > 0)
            {
                // ToList copies the lines, so clearing the queue below leaves the returned lines
                // intact.
                righe = LogQueue.ToList();
            }

            if (cancella)
            {
                LogQueue.Clear();
            }
            // The header is inserted after any clearing, so it is returned even when no lines
            // exist.
            righe.Insert(0, (AppVersion ?? String.Empty) + getMemory() + "|Ultime " + MaxRigheLog.ToString() + " righe:");

            return righe;
        }


        public string getMemory()
        {
            string memTesto = "|memoria ";
            try
            {
                var info = new ActivityManager.MemoryInfo();
                ((ActivityManager)GetSystemService(ActivityService)).GetMemoryInfo(info);
                // Integer division turns bytes into whole megabytes: 524288000 bytes gives 500.
                Int64 availableMegs = info.AvailMem / 1048576L;
                memTesto += String.Format("free {0}mb", availableMegs.ToString());
            }
            catch (Exception)
            {
                memTesto += "n/a";
                // non sono riuscito a leggere la memoria disponibile
            }
            return memTesto;
        }


    }
}
