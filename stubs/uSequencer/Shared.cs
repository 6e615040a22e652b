// Stand-in for uSequencer's shared helpers (namespace WellFired.Shared): the interfaces src/WellFired/Shared implements and the process runner it starts.
using System;
using System.Diagnostics;
using UnityEngine;

namespace WellFired.Shared
{
    public interface IIOHelper
    {
        bool FileExists(string file);
    }

    public interface IOpen
    {
        void OpenFolderToDisplayFile(string filePath);
    }

    public interface IUnityEditorHelper
    {
        void AddUpdateListener(Action listener);
        void RemoveUpdateListener(Action listener);
        bool IsPrefab(GameObject testObject);
    }

    public class RuntimeProcessRunner
    {
        private readonly string executable;
        private readonly string arguments;

        public RuntimeProcessRunner(string executable, string arguments)
        {
            this.executable = executable;
            this.arguments = arguments;
        }

        public void Execute()
        {
            using (Process process = Process.Start(new ProcessStartInfo(executable, arguments) { UseShellExecute = false }))
            {
            }
        }
    }
}
