/*
 * Custom yield instructions that Unity polls each frame through keepWaiting. A positive time ends
 * the wait that many real-time seconds after construction. A negative time waits until OnSkip is
 * called or, where given, the condition returns false. One variant also shares a static counter
 * across instances and runs a callback when skipped.
 */
using System;
using UnityEngine;
using CoreSystem;

/// <summary>
/// WaitForSecondsを渡す与えて実行するとOnSkipで中断する
/// </summary>
public class WaitForSecondsSkip : CustomYieldInstruction
{
    public override bool keepWaiting
    {
        get
        {
            // While the shared counter is zero, for example after ResetWaitForSecondsCounter, any
            // polled instance runs its callback and finishes.
            if (_waitForSecondsCounter == 0)
            {
                _call?.Invoke();
                _wait = 0;
            }
            // The condition acts as keep-waiting: once it returns false, the wait ends.
            if (_func != null ) { if( ! _func() ) { _wait = 0; } }
            var ret = (_wait < 0) || (Time.realtimeSinceStartup < _wait);
            if (!ret) 
            {
                // Every check that ends the wait decrements the shared counter, which each
                // constructor incremented.
                _waitForSecondsCounter--;
                Debug.Log( "WaitForSecondsCounter= " + _waitForSecondsCounter );

            }
            return ret;
        }
    }

    public WaitForSecondsSkip(float f, Func<bool> fc = null, Action ac = null)
    {
        _func = fc;
        _call = ac;
        _waitForSecondsCounter++;
        if (f < 0)
        {
            _wait = f;
        }
        else
        {
            _wait = Time.realtimeSinceStartup + f;
        }
    }
    public void OnSkip()
    {
        // The callback runs at most once per skip, because _wait stays 0 afterwards.
        if (_wait != 0 )
        {
            _call?.Invoke();
            _wait = 0;
        }
    }

    static int _waitForSecondsCounter = 0;

    public static void ResetWaitForSecondsCounter()
    {
        _waitForSecondsCounter = 0;
    }

    float _wait;
    Func<bool> _func;
    Action _call;
}

/// <summary>
/// WaitForSecondsを渡す与えて実行するとOnSkipで中断する
/// </summary>
public class WaitForSecondsSkipFunc : CustomYieldInstruction
{
    public override bool keepWaiting
    {
        get
        {
            if (_func != null) { if (!_func()) { _wait = 0; } }
            return (_wait < 0) || (Time.realtimeSinceStartup < _wait);
        }
    }

    public WaitForSecondsSkipFunc(float f, Func<bool> fc)
    {
        SetWaitForSecondsSkip(f, fc);
    }
    void SetWaitForSecondsSkip(float f, Func<bool> fc)
    {
        _func = fc;

        if (f < 0)
        {
            _wait = f;
        }
        else
        {
            _wait = Time.realtimeSinceStartup + f;
        }
    }

    public void OnSkip()
    {
        _wait = 0;
    }

    float _wait;
    Func<bool> _func;
}

public class WaitForSecondsSkipEvent : CustomYieldInstruction
{
    public override bool keepWaiting
    {
        get
        {
            return (_wait < 0) || (Time.realtimeSinceStartup < _wait);
        }
    }

    /// <summary>
    /// The constructor writes itself into cm. This gives the caller a handle for OnSkip while
    /// yielding the new instance, for example yield return new WaitForSecondsSkipEvent(3f, ref w)
    /// with w.OnSkip() called elsewhere.
    /// </summary>
    public WaitForSecondsSkipEvent( float f, ref WaitForSecondsSkipEvent cm )
    {
        cm = this;
        if (f < 0)
        {
            _wait = f;
        }
        else
        {
            _wait = Time.realtimeSinceStartup + f;
        }
    }

    public void OnSkip()
    {
        _wait = 0;
    }

    float _wait;
}

public class WaitForCoroutine : CustomYieldInstruction
{
    public override bool keepWaiting
    {
        get
        {
            // Waits until CoreMonoBehaviour.stakCounter is zero or less.
            return CoreMonoBehaviour.stakCounter > 0;
        }
    }
}
