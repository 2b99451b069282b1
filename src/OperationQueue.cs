/*
 * Runs keyed asynchronous work under a concurrency cap. Enqueue records a key and an optional
 * handler, and Process dispatches queued keys first-in first-out to the subclass's Process(K)
 * while fewer than _maxSimultaneous are running and the queue is not paused. The subclass reports
 * each result through FinishProcess, which frees a slot, runs the handlers and dispatches more.
 * Repeated keys are merged, so each key's work runs once and all its handlers get the same result.
 */
using UnityEngine; 
using UnityEngine.Networking; 
using System.Collections.Generic;
using ElneRo;

public abstract class OperationQueue<K, V> 
{
    public delegate void OnDidStopHandler();
    public delegate void OnDidProcessHandler(K k, V v);

    public class EnqueueOperation 
    {
        public OnDidProcessHandler handler;

        public EnqueueOperation(OnDidProcessHandler handler) 
        {
            this.handler = handler;
        }
    }

    protected int _simultaneous;
    protected int _maxSimultaneous;

    /// <summary>
    /// Holds every key that is waiting or in flight; the value stays null until a handler is
    /// attached.
    /// </summary>
    protected Dictionary<K, List<EnqueueOperation>> _keys;
    protected List<K> _queue;

    protected bool _isPaused;

    protected abstract void Process(K k);

    public event OnDidStopHandler OnDidStop;
    public event OnDidProcessHandler OnDidProcess;

    public OperationQueue(int maxSimultaneous, int capacity) 
    {
        _simultaneous = 0;
        _maxSimultaneous = maxSimultaneous;
        _queue = new List<K>(capacity);
        _keys = new Dictionary<K, List<EnqueueOperation>>(capacity);
    }

    public bool IsPaused 
    {
        get { return _isPaused; }
        set 
        {
            // Pausing only stops new dispatches and leaves running work to finish; unpausing
            // resumes dispatch immediately.
            if (value != _isPaused) 
            {
                _isPaused = value;
                if (!_isPaused) 
                {
                    Process();
                }    
            }
         }
     }

     public bool IsRunning 
     {
        get { return _simultaneous > 0; }
     }

     protected bool IsEmpty 
     {
        get { return _queue.Count == 0; }
     }

     protected bool Contains(K k) 
     {
        return _keys.ContainsKey(k);
     }

    protected EnqueueOperation EnqueueNew(K k, OnDidProcessHandler h) 
    {
        List<EnqueueOperation> list = null;
        EnqueueOperation operation = null;

        if (h != null) 
        {
            list = new List<EnqueueOperation>(1);
            operation = new EnqueueOperation(h);
            list.Add(operation);
        }

        _keys[k] = list;
        _queue.Add(k);

        return operation;
    }

    protected EnqueueOperation EnqueueExisting(K k, OnDidProcessHandler h) 
    {
        EnqueueOperation operation = null;
        if (h != null) 
        {
            List<EnqueueOperation> list = _keys[k];
            if (list == null) 
            {
                list = new List<EnqueueOperation>(1);
                _keys[k] = list;
            }

            operation = new EnqueueOperation(h);
            list.Add(operation);
        }

        return operation;
    }

    public EnqueueOperation Enqueue(K k, OnDidProcessHandler h = null) 
    {
        EnqueueOperation op; 

        // A key still in _keys, whether waiting or already running, is not queued again; its
        // handler joins the existing list and fires when that run finishes.
        if (Contains(k) == false) 
        {
            op = EnqueueNew(k, h);
        }        
        else 
        {
            op = EnqueueExisting(k, h);
        }

        // With a cap of 2, enqueuing A, B and C dispatches A and B here, and C waits until a
        // FinishProcess frees a slot.
        Process();
        return op;
    }

    protected void Process() 
    {
        while (_simultaneous < _maxSimultaneous && !_isPaused && !IsEmpty) 
        {
            Dequeue();
        }
    }

    protected void Dequeue() 
    {
        K k = _queue[0]; 
        _queue.RemoveAt(0);

        ++_simultaneous;
        Process(k);
    }

    /// <summary>
    /// Each dispatched key needs a call here to release its slot. The key is removed before
    /// handlers run, so a handler may enqueue the same key afresh.
    /// </summary>
    protected void FinishProcess(K k, V v) 
    {
        List<EnqueueOperation> ops = _keys[k];
        _keys.Remove(k);

        --_simultaneous;
        ProcessHandlers(ops, k, v);

        // OnDidStop fires only when nothing is running and no further dispatch can happen.
        if (_simultaneous == 0 && (_isPaused || IsEmpty)) 
        {
            if (OnDidStop != null) 
            {
                OnDidStop();
            }
            return;
        }

        Process();
    }

    /// <summary>
    /// OnDidProcess runs first, then the per-key handlers in the order they were added; the return
    /// value counts the delegates invoked.
    /// </summary>
    protected virtual uint ProcessHandlers(List<EnqueueOperation> ops, K k, V v) 
    {
        uint count = 0;

        if (OnDidProcess != null)
        {
            ++count;
            OnDidProcess(k, v);
        }

        if (ops != null) 
        {
            foreach (EnqueueOperation op in ops) 
            {
                if (op != null && op.handler != null) 
                {
                    ++count;
                    op.handler(k, v);
                }
            }
        }

        return count;
    }
}
