/*
 * Prepares a TreasureWindow for a test run using the serialized share flags and reward list, and
 * logs when the window is destroyed.
 */
using UnityEngine;
using Random = UnityEngine.Random;

namespace WindowsTest
{
    public class TreasureWindowTest : BaseWindowTest
    {
        [SerializeField]
        private System.Collections.Generic.List<RewardNodeItem> rewards;

        [SerializeField]
        private bool _testShare;

        [SerializeField]
        private bool _testShareSuccess;
        public override void RunTest(BaseWindow bw)
        {
            // The window is cast with as, so it has to be a TreasureWindow; the share flags are
            // applied before the rewards are set.
            var window = bw as TreasureWindow;
            window.PrepareTest(_testShare, _testShareSuccess);
            window.Initalize(rewards);
            window.OnWindowDestroy += OnWindowDestoy;
        }

        private void OnWindowDestoy(WindowWithClose window)
        {
            Debug.Log("TreasureWindowTest: window closed");
        }
    }
}
