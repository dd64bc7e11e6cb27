// Plain stand-in for Windows service control (System.ServiceProcess.ServiceController), which
// Mono does not implement on Linux. It controls no real service: its status starts Stopped and
// follows Start and Stop. Its assembly is not named System.ServiceProcess, since Mono remaps that
// name to its own.

namespace System.ServiceProcess
{
    public enum ServiceControllerStatus { Stopped = 1, Running = 4 }

    public class ServiceController
    {
        public ServiceController(string name)
        {
        }

        public ServiceControllerStatus Status { get; private set; } = ServiceControllerStatus.Stopped;

        public void Start() { Status = ServiceControllerStatus.Running; }

        public void Stop() { Status = ServiceControllerStatus.Stopped; }

        public void WaitForStatus(ServiceControllerStatus desiredStatus, TimeSpan timeout)
        {
            if (Status != desiredStatus)
                throw new TimeoutException("The service did not reach " + desiredStatus + " within " + timeout);
        }
    }
}
