// Stand-in for RedGate.AppHost (not served): instead of a child process, it loads the entry point's
// assembly from the program's folder into this process and returns the entry point's element.
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows;
using RedGate.AppHost.Interfaces;

namespace RedGate.AppHost.Interfaces
{
    public interface IAppHostServices
    {
        T GetService<T>() where T : class;
    }

    /// <summary>
    /// What the child assembly implements.
    /// </summary>
    public interface IOutOfProcessEntryPoint
    {
        FrameworkElement CreateElement(IAppHostServices services);
    }
}

namespace RedGate.AppHost.Server
{
    public interface IChildProcessHandle
    {
        FrameworkElement CreateElement(IAppHostServices services);
    }

    public class ChildProcessFactory
    {
        public IChildProcessHandle Create(string assemblyName, bool openDebugConsole, bool is64Bit)
        {
            var assembly = Assembly.LoadFrom(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, assemblyName));
            var entryPoint = assembly.GetTypes().First(t => typeof(IOutOfProcessEntryPoint).IsAssignableFrom(t));
            return new ChildProcessHandle((IOutOfProcessEntryPoint)Activator.CreateInstance(entryPoint));
        }

        private class ChildProcessHandle : IChildProcessHandle
        {
            private readonly IOutOfProcessEntryPoint _entryPoint;

            public ChildProcessHandle(IOutOfProcessEntryPoint entryPoint)
            {
                _entryPoint = entryPoint;
            }

            public FrameworkElement CreateElement(IAppHostServices services) => _entryPoint.CreateElement(services);
        }
    }
}
