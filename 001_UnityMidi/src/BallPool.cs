using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One pool a type of ball or destroy animation, each filled from its own prefab.
/// </summary>
public class BallPool : MonoBehaviour
{
	public enum BoolType
	{
		Invisible,
		DestroyAnim1,
		DestroyAnim2,
		DestroyAnim3
	}

	// One prefab a type, in the order of BoolType.
	public GameObject[] prefabs;

	// A destroy animation goes back to its pool once it has played.
	private const float DESTROY_ANIM_TIME = 1f;

	private Dictionary<BoolType, Stack<GameObject>> mPools = new Dictionary<BoolType, Stack<GameObject>>();

	public GameObject GetObject(BoolType type)
	{
		Stack<GameObject> pool = getPool(type);
		GameObject obj = pool.Count > 0 ? pool.Pop() : Instantiate(prefabs[(int)type], transform);
		obj.SetActive(true);
		if (type != BoolType.Invisible)
		{
			StartCoroutine(returnAfterAnimation(obj, type));
		}
		return obj;
	}

	public void ReturnObject(GameObject obj, BoolType type)
	{
		obj.SetActive(false);
		getPool(type).Push(obj);
	}

	/// <summary>
	/// The destroy animation for 1, 2, or 3 and more notes starting together.
	/// </summary>
	public static BoolType getBallDestroyAnimByCount(int renderCount)
	{
		if (renderCount >= 3)
		{
			return BoolType.DestroyAnim3;
		}
		if (renderCount == 2)
		{
			return BoolType.DestroyAnim2;
		}
		return BoolType.DestroyAnim1;
	}

	private Stack<GameObject> getPool(BoolType type)
	{
		Stack<GameObject> pool;
		if (!mPools.TryGetValue(type, out pool))
		{
			pool = new Stack<GameObject>();
			mPools[type] = pool;
		}
		return pool;
	}

	private IEnumerator returnAfterAnimation(GameObject obj, BoolType type)
	{
		yield return new WaitForSeconds(DESTROY_ANIM_TIME);
		ReturnObject(obj, type);
	}
}
