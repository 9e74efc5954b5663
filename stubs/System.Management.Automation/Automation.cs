// Stand-in for System.Management.Automation (Windows PowerShell is not here): a runspace that keeps
// its variables and a pipeline that takes scripts and runs nothing, so callers run to their end.
using System;
using System.Collections.Generic;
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
        private readonly Dictionary<string, object> variables = new Dictionary<string, object>();

        public void SetVariable(string name, object value)
        {
            variables[name] = value;
        }
    }

    public class Pipeline : IDisposable
    {
        public CommandCollection Commands { get; } = new CommandCollection();

        public PipelineReader<object> Error { get; } = new PipelineReader<object>();

        public Collection<PSObject> Invoke()
        {
            return new Collection<PSObject>();
        }

        public void Dispose()
        {
        }
    }

    public class CommandCollection : Collection<string>
    {
        public void AddScript(string scriptContents)
        {
            Add(scriptContents);
        }
    }

    public class PipelineReader<T>
    {
        private readonly Collection<T> items = new Collection<T>();

        public int Count
        {
            get { return items.Count; }
        }

        public Collection<T> ReadToEnd()
        {
            return items;
        }
    }
}
