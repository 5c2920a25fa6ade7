/*
 * Reads the start of each queued project file on a background thread and reports fields decoded
 * from it through COM-visible events. Callers queue paths with AddProject, then call Start, which
 * launches a worker that walks the list in order, raises ProjectDetail for each file it reads and
 * raises ThreadStopped at the end. Stop sets a shared abort flag that the worker checks, waits for
 * the thread and aborts it after a timeout. Files that fail to open or decode are skipped
 * silently.
 */
using System;
using System.Collections;
using System.Runtime.InteropServices;
using System.Threading;


namespace SelriLin
{
	[Guid("0473c2aa-2a5b-4cab-938c-d960a8ecb29c")]
	[ClassInterface(ClassInterfaceType.None)]
	[ComVisible(true)]
	[ComSourceInterfaces(typeof(IProjectsDetailsThreadEvents))]
	public class ProjectsDetailsThread : IProjectsDetailsThread
	{

		/// <summary>
		/// Paths in the order they were added; the index AddProject returns identifies the file in
		/// its event.
		/// </summary>
		protected ArrayList _projects;
		protected Thread _workerThread;
		/// <summary>
		/// Checked by the worker before each file and before each event; it also makes a repeated
		/// Stop call return at once.
		/// </summary>
		protected bool _workerThreadAbortFlag;


		// Constructor
		public ProjectsDetailsThread()
		{
			_projects = new ArrayList();

			_workerThread = null;
		}

		// Destructor
		~ProjectsDetailsThread()
		{
			Stop();
		}

		// Events
		public event ProjectDetailsThreadProjectDetailsDelegate ProjectDetail;
		public event ProjectDetailsThreadStoppedDelegate        ThreadStopped;


		// Members
		public int AddProject(string projectNamePath)
		{
			if (projectNamePath == null || projectNamePath.Length <= 0)
			{
				throw new ArgumentException("Invalid Project Name and Path");
			}
			else
			{
				_projects.Add(projectNamePath);
				// Zero-based, so the third path added returns 2, the same index the worker passes
				// to ProjectDetailEventArg.
				return _projects.Count - 1;
			}
		}

		public void Start()
		{
			// Stops any earlier run first, so only one worker walks the list at a time.
			Stop();

			_workerThreadAbortFlag = false;
			_workerThread = new Thread(new ThreadStart(WorkerThreadProc));
			_workerThread.IsBackground = true;
			_workerThread.Start();
		}

		public void Stop()
		{
			// Kept in a local because the worker sets _workerThread to null when it finishes.
			Thread workerThread = _workerThread;
			if (workerThread == null || _workerThreadAbortFlag)
			{
				return;
			}

			const int timeout_ms = 500;
			const int sleep_ms = 100;

			_workerThreadAbortFlag = true;
			int tick_start = Environment.TickCount;

			// Wait until thread stopped by itself
			while (workerThread.IsAlive)
			{
				Thread.Sleep(sleep_ms);

				// Abort thread if could not stopped itself in time
				if (Environment.TickCount - tick_start > timeout_ms)
				{
					if (workerThread.IsAlive)
					{
						// Polls every 100 ms, and once more than 500 ms have passed it aborts a
						// thread that is still alive.
						workerThread.Abort();
					}
				}
			}
			// Stop raises ThreadStopped itself, and the worker skips its own because the abort
			// flag is set.
			if (ThreadStopped != null)
			{
				ThreadStopped();
			}
			_workerThread = null;
		}

		//
		// Worker methods
		//
		internal void WorkerThreadProc()
		{
			// Input file stream
			System.IO.FileStream instr = null;

			// Event argument
			ProjectDetailEventArg details = null;

			// Iterate through the project collection
			for (int idx = 0; idx < _projects.Count; idx++)
			{
				if (_workerThreadAbortFlag)
				{
					break;
				}
				try
				{
					string projectNamePath = (string)(_projects[idx]);

					// Open the project file
					instr = new System.IO.FileStream(projectNamePath, System.IO.FileMode.Open, System.IO.FileAccess.Read, System.IO.FileShare.ReadWrite);

					// Read the beginning of project file into buffer
					byte[] buf = new byte[2048];
					// Only the first 2048 bytes are read, and a shorter file leaves the rest of
					// the buffer zero.
					instr.Read(buf, 0, 2048);

					// Close the file
					instr.Close();
					instr = null;

					// Decode the buffer
					System.Text.Encoding cp850 = System.Text.Encoding.GetEncoding(850);
					details = new ProjectDetailEventArg(idx, projectNamePath);
					// Reads the first four bytes as an Int32 in machine byte order and subtracts
					// 40.
					details.SetNumPositionen(BitConverter.ToInt32(buf, 0) - 40);
					details.SetBezeichnung(cp850.GetString(buf, 396, 43));
					details.SetGewerk(cp850.GetString(buf, 482, 15));
					details.SetStatus(cp850.GetString(buf, 729, 25));

					// Once Stop has been requested, no event is raised, even for a file that was
					// already decoded.
					if (ProjectDetail != null && !_workerThreadAbortFlag)
					{
						ProjectDetail(details);
					}
					details = null;
					buf = null;

				}
				catch (Exception)
				{
				}
				finally
				{
					// Closes the stream when an exception is thrown after it opened but before the
					// normal Close.
					if (instr != null)
					{
						instr.Close();
					}
				}
			}

			// Fire stopped event, unless Stop fires it
			if (ThreadStopped != null && !_workerThreadAbortFlag)
			{
				ThreadStopped();
			}
			_workerThread = null;

		}

	}

}
