/*
 * Suspends a coroutine for a span of real time, using realtimeSinceStartup so that time scale
 * changes do not stretch it.
 */
using UnityEngine;
// ポーズ時にも生存する待機クラス
public sealed class WaitForSecondsRealtime : CustomYieldInstruction {
 
    public override bool keepWaiting {
        get { return Time.realtimeSinceStartup < waitTime; }
    }
    float waitTime;
 
    public WaitForSecondsRealtime( float time ) {
        waitTime = Time.realtimeSinceStartup + time;
    }
}
