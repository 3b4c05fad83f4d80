/*
 * Queues server requests intercepted through the sibling ServerComm and sends them one at a time
 * from a coroutine. Awake installs async_headhook as ServerComm's prepare delegate. Each
 * intercepted call except "version" becomes a DataQueue entry marked Queued, and the hook returns
 * ErrorCode_AsyncBegin. The coroutine, started only when none is running, dequeues an entry, calls
 * StartWWW and polls isDone, then copies ret, receive and error into the entry and marks it Done.
 * When the queue empties, proc_routine is cleared so the next queued call starts a new coroutine.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AsyncComm : MonoBehaviour
{
	public const int ErrorCode_AsyncBegin = -2001;
	public bool persistent = false;

	public enum AsyncCommStatus
	{
		Queued,
		Connect,
		Done,
	};

	public sealed class DataQueue
	{
		public int id = 0;
		public AsyncCommStatus status;
		internal string func;
		internal MiniJsonHashtable data;
		internal int retryCount;
		public MiniJsonHashtable result;
		public int retCode;
		public string error;
	}

	/// <summary>
	/// Static, so ids increase across every AsyncComm instance, not per component.
	/// </summary>
	private static int seq_id = 0;
	private ServerComm server = null;
	private Queue<DataQueue> dataQueue = null;
	private Coroutine proc_routine;

	private int async_headhook(string func, MiniJsonHashtable data)
	{
		if (func == "version")
		{
			return 0;
		}

		DataQueue dq = new DataQueue();
		dq.id = seq_id;
		dq.func = func;
		dq.data = data;
		dq.retryCount = 0;
		dq.status = AsyncCommStatus.Queued;
		dataQueue.Enqueue(dq);
		seq_id++;
		if (proc_routine == null)
		{
			proc_routine = StartCoroutine(asynccomm_proc());
		}

		return ErrorCode_AsyncBegin;
	}

	public void DeleteAllFunc(string funcname)
	{
	}

	public void Awake ()
	{
		dataQueue = new Queue<DataQueue>();
		server = GetComponent<ServerComm>();
		server.delegate_commprepare = async_headhook;
		proc_routine = null;
		if (persistent) DontDestroyOnLoad(this.gameObject);
	}

	IEnumerator asynccomm_proc()
	{
		ServerComm comm = GetComponent<ServerComm>();

		yield return null;

		yield return new WaitForSeconds(0.3f);

		while (dataQueue.Count > 0)
		{
			yield return null;

			DataQueue queue = dataQueue.Dequeue();
			queue.status = AsyncCommStatus.Connect;
			comm.StartWWW(queue.func, queue.data, null, null, true);

			while(!comm.isDone)
				yield return null;

			queue.retCode = comm.ret;
			queue.result = comm.receive;
			queue.error = comm.error;
			queue.status = AsyncCommStatus.Done;

			yield return null;
		}

		proc_routine = null;
	}

	public static AsyncComm GetObjectInScene()
	{
		GameObject go = GameObject.FindGameObjectWithTag("asynccomm");
		if (go == null) return null;

		return go.GetComponent<AsyncComm>();
	}
}
