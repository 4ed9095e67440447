/*
 * Holds received results as callback records in first-in, first-out order, for SIXWebMgr.Update to
 * run one at a time.
 */
using System.Collections.Generic;

public class SIXWebRecvQueue
{
	public delegate void OnFunc(S_Queue stQueue);

	public Queue<S_Queue>	m_queueRecv = new Queue<S_Queue>();
	public struct S_Queue
	{
		public OnFunc callback;
		public int amount;
		public string[]	values;
	};

	public void AddQueue(int nAmount, List<string> listValue, OnFunc func)
	{
		S_Queue stQueue;

		stQueue.amount		= nAmount;
		// The list is copied to an array, so later changes to it do not reach the queued record.
		stQueue.values		= listValue.ToArray();
		stQueue.callback	= func;

		m_queueRecv.Enqueue(stQueue);
	}

	public bool OnProcess()
	{
		if(0 < m_queueRecv.Count)
		{
			S_Queue stQueue = m_queueRecv.Dequeue();

			if(null != stQueue.callback)
			{
				stQueue.callback(stQueue);
			}
        
			return false;
		}

		return true;
	}
}
