/*
 * Drives an UpdateWindow test with a serialized version string and change log. Both values can be
 * read and replaced through the getter and setter pairs before the test runs.
 */
using UnityEngine;

namespace WindowsTest
{
    public class UpdateWindowTest : BaseWindowTest
    {
        [SerializeField]
        private string _version;
        
        [SerializeField]
        private string _changeLog;
        
        public override void RunTest(BaseWindow bw)
        {
            // The base test step runs first; then the window is cast to UpdateWindow and given the
            // current version and change log.
            base.RunTest(bw);
            
            var window = bw as UpdateWindow;
            
            window.Initialize(_version, _changeLog);
        }

        public void SetChangeLog(string changeLog)
        {
            if(_changeLog == changeLog)
                return;
            
            _changeLog = changeLog;
        }
        
        public string GetChangeLog()
        {
            return _changeLog;
        }
        
        public void SetVersionString(string version)
        {
            if(_version == version)
                return;
            
            _version = version;
        }
        
        public string GetVersion()
        {
            return _version;
        }
    }
}
