// Stand-in for System.Management.Automation (Windows PowerShell is not here): a runspace and a
// pipeline that run nothing and report no errors, so callers run to their end.
using System;
using System.Collections.ObjectModel;

namespace System.Management.Automation
{
    public class PSObject
    {
    }
}

namespace System.Management.Automation.Runspaces
{
    public static class RunspaceFactory
    {
        public static Runspace CreateRunspace()
        {
            return new Runspace();
        }
    }

    public class Runspace : IDisposable
    {
        public SessionStateProxy SessionStateProxy { get; } = new SessionStateProxy();

        public void Open()
        {
        }

        public Pipeline CreatePipeline()
        {
            return new Pipeline();
        }

        public void Dispose()
        {
        }
    }

    public class SessionStateProxy
    {
        public void SetVariable(string name, object value)
        {
        }
    }

    public class Pipeline : IDisposable
    {
        public CommandCollection Commands { get; } = new CommandCollection();

        public PipelineReader<object> Error { get; } = new PipelineReader<object>();

        /// <summary>
        /// Unlike PowerShell, which runs the added scripts and returns their output, this stub
        /// returns an empty collection, and AddScript and SetVariable keep nothing.
        /// </summary>
        public Collection<PSObject> Invoke()
        {
            return new Collection<PSObject>();
        }

        public void Dispose()
        {
        }
    }

    public class CommandCollection
    {
        public void AddScript(string scriptContents)
        {
        }
    }

    public class PipelineReader<T>
    {
        public int Count
        {
            get { return 0; }
        }

        public Collection<T> ReadToEnd()
        {
            return new Collection<T>();
        }
    }
}
