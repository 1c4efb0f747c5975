/*
 * Smooths remote movement on clients. The server sends position and rotation every frame. Clients
 * keep the 15 newest states, newest at index 0, and render at Network.time minus
 * interpolationPeriod by blending the two states around that moment.
 */
using System;
using UnityEngine;

[Serializable]
public class NetworkState
{
	public Vector3 pos;
	public Quaternion rot;
	public float timeStamp;

	public NetworkState(Vector3 p, Quaternion r, float t)
	{
		pos = p;
		rot = r;
		timeStamp = t;
	}
}

[Serializable]
public class NetworkInterpolation : MonoBehaviour
{
	private PlayerNetworkSetup networkSetup;
	public float interpolationPeriod = 0.1f;
	private Vector3 localPos;
	private NetworkState[] localBuffer = new NetworkState[15];
	private NetworkState[] bufferedStates = new NetworkState[15];
	private int stateCount;

	public virtual void Update()
	{
		if (Network.isServer)
		{
			networkView.RPC("SendPos", RPCMode.Others, new object[] { transform.position, transform.rotation });
		}
		else
		{
			float interpolationTime = (float)(Network.time - interpolationPeriod);
			// Only runs when the newest state is later than the render time.
			if (stateCount > 0 && !(bufferedStates[0].timeStamp <= interpolationTime))
			{
				for (int i = 0; i < stateCount; i++)
				{
					// Picks the first state at or before the render time, or the oldest one. For
					// example, with render time 10.0 and states at 10.05 and 9.98: length 0.07 and
					// t = 0.02/0.07 ≈ 0.29. If every state is later, t is negative, which Lerp
					// clamps to 0, so the object sits at the oldest state.
					if (bufferedStates[i].timeStamp <= interpolationTime || i == stateCount - 1)
					{
						NetworkState olderState = bufferedStates[i];
						NetworkState newerState = bufferedStates[Mathf.Max(i - 1, 0)];
						float length = newerState.timeStamp - olderState.timeStamp;
						float t = 0;
						if (!(length <= 0.0001f))
						{
							t = (interpolationTime - olderState.timeStamp) / length;
						}
						transform.position = Vector3.Lerp(olderState.pos, newerState.pos, t);
						transform.rotation = Quaternion.Slerp(olderState.rot, newerState.rot, t);
						break;
					}
				}
			}
		}
	}

	[RPC]
	public virtual void SendPos(Vector3 serverPos, Quaternion serverRot, NetworkMessageInfo info)
	{
		NetworkState networkState = new NetworkState(serverPos, serverRot, (float)info.timestamp);
		if (stateCount == 0)
		{
			bufferedStates[0] = networkState;
		}
		else if (!(networkState.timeStamp <= bufferedStates[0].timeStamp))
		{
			for (int i = bufferedStates.Length - 1; i >= 1; i--)
			{
				bufferedStates[i] = bufferedStates[i - 1];
			}
			bufferedStates[0] = networkState;
		}
		else
		{
			return;
		}
		stateCount = Mathf.Min(stateCount + 1, bufferedStates.Length);
	}

	public virtual void Main()
	{
	}
}
