// Stand-in for Unity Test Tools' IntegrationTest: a test object reports its outcome here, and
// the runner (the tests) reads it from Results or the Finished event.
using System;
using System.Collections.Generic;
using UnityEngine;

public static class IntegrationTest
{
    public class Result
    {
        public GameObject TestObject;
        public bool Passed;
        public string Reason;
    }

    public static readonly List<Result> Results = new List<Result>();

    public static event Action<Result> Finished;

    public static void Pass()
    {
        Report(null, true, null);
    }

    public static void Pass(GameObject go)
    {
        Report(go, true, null);
    }

    public static void Fail(string reason = null)
    {
        Report(null, false, reason);
    }

    public static void Fail(GameObject go, string reason = null)
    {
        Report(go, false, reason);
    }

    static void Report(GameObject go, bool passed, string reason)
    {
        var result = new Result { TestObject = go, Passed = passed, Reason = reason };
        lock (Results)
            Results.Add(result);
        Debug.Log("IntegrationTest " + (passed ? "passed" : "failed") + (reason != null ? ": " + reason : string.Empty));
        Finished?.Invoke(result);
    }
}
