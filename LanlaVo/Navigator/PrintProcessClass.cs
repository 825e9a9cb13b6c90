/*
 * Asks Windows to print a file by starting it with the "Print" shell verb, then waits until that
 * process exits or 30 seconds pass, whichever comes first. A failed start is swallowed and the
 * method returns at once.
 */
using System;
using System.Threading.Tasks;
using System.Diagnostics;

namespace LanlaVo.Navigator
{
    internal class PrintProcessClass
    {
        private Process myProcess;
        private TaskCompletionSource<bool> eventHandled;

        public async Task PrintDoc(string fileName)
        {
            eventHandled = new TaskCompletionSource<bool>();
            using (myProcess = new Process())
            {
                try
                {
                    myProcess.StartInfo.FileName = fileName;
                    myProcess.StartInfo.Verb = "Print";
                    myProcess.StartInfo.CreateNoWindow = true;
                    myProcess.EnableRaisingEvents = true;
                    myProcess.Exited += new EventHandler(myProcess_Exited);
                    myProcess.Start();
                }
                catch (Exception ex)
                {
                    string error = ex.Message;
                    return;
                }

                // The timeout returns control even if Exited never fires; the Process is disposed
                // when the using block ends either way.
                await Task.WhenAny(eventHandled.Task, Task.Delay(30000));
            }
        }

        private void myProcess_Exited(object sender, EventArgs e)
        {
            eventHandled.TrySetResult(true);
        }
    }
}
