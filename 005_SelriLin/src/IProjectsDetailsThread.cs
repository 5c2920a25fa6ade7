/*
 * COM contracts for a background worker that gathers project details. AddProject queues a path and
 * returns its index, while Start and Stop control the run. A dispatch-only event interface reports
 * each project's details and the thread's end, matching the two delegate signatures.
 */
using System;
using System.Runtime.InteropServices;
using System.Net.Mail;

namespace SelriLin
{
  [Guid("06d2887c-504b-48dc-8719-f09b645e2455"),
  ComVisible(true),
  InterfaceType(ComInterfaceType.InterfaceIsDual)]
  public interface IProjectsDetailsThread
  {
    int AddProject(string projectNamePath);
    // ^^ returns index
    void Start();
    void Stop();
  }
  [Guid("ef17e882-1752-4423-a7f4-8bff1e672946"),
  ComVisible(true),
  InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
  public interface IProjectsDetailsThreadEvents
  {
    void ProjectDetail(IProjectDetailEventArg arg);
    void ThreadStopped();
  }

  public delegate void ProjectDetailsThreadProjectDetailsDelegate(IProjectDetailEventArg arg);
  public delegate void ProjectDetailsThreadStoppedDelegate();
}
