namespace UnityEngine
{
	/// <summary>
	/// 게임 오브젝트와 벡터의 편의 함수. 받는 쪽이 없어도 에러를 내지 않는 메시지 보내기, 이름으로 자식 찾기 등.
	/// </summary>
	public static class GameObjectExtention
	{
		public static void QuietSendMessage(this GameObject gameObject, string methodName)
		{
			gameObject.SendMessage(methodName, null, SendMessageOptions.DontRequireReceiver);
		}

		public static void QuietSendMessage(this GameObject gameObject, string methodName, object value)
		{
			gameObject.SendMessage(methodName, value, SendMessageOptions.DontRequireReceiver);
		}

		public static void QuietBroadcastMessage(this GameObject gameObject, string methodName)
		{
			gameObject.BroadcastMessage(methodName, null, SendMessageOptions.DontRequireReceiver);
		}

		public static void QuietBroadcastMessage(this GameObject gameObject, string methodName, object value)
		{
			gameObject.BroadcastMessage(methodName, value, SendMessageOptions.DontRequireReceiver);
		}

		/// <summary>
		/// T(클래스나 인터페이스)인 첫 컴포넌트. 없으면 null.
		/// </summary>
		public static T GetInterfaceComponent<T>(this GameObject gameObject) where T : class
		{
			foreach (Component component in gameObject.GetComponents<Component>())
			{
				T found = component as T;
				if (found != null)
				{
					return found;
				}
			}
			return null;
		}

		/// <summary>
		/// 자신부터 모든 자손까지 이름이 name인 첫 트랜스폼 (깊이 우선). 없으면 null.
		/// </summary>
		public static Transform FindRecursive(this Transform transform, string name)
		{
			if (transform.name == name)
			{
				return transform;
			}
			foreach (Transform child in transform)
			{
				Transform found = child.FindRecursive(name);
				if (found != null)
				{
					return found;
				}
			}
			return null;
		}

		/// <summary>
		/// 프리팹을 만들어 "Root Panel" 아래에 원래 크기와 위치로 붙인다. 프리팹이 없으면 null.
		/// </summary>
		public static GameObject InstantiateOnRootPanel(this GameObject prefab)
		{
			if (prefab == null)
			{
				return null;
			}
			GameObject instance = Object.Instantiate(prefab) as GameObject;
			GameObject rootPanel = GameObject.Find("Root Panel");
			if (rootPanel != null)
			{
				instance.transform.parent = rootPanel.transform;
			}
			instance.transform.localScale = Vector3.one;
			instance.transform.localPosition = Vector3.zero;
			return instance;
		}

		/// <summary>
		/// y만 바꾼 벡터 (벡터는 값이므로 원래 변수는 그대로다).
		/// </summary>
		public static Vector3 SetY(this Vector3 vector, float y)
		{
			vector.y = y;
			return vector;
		}

		public static Vector3 WithY(this Vector3 vector, float y)
		{
			vector.y = y;
			return vector;
		}

		/// <summary>
		/// 수평(XZ) 성분만: y를 0으로.
		/// </summary>
		public static Vector3 ToXZ(this Vector3 vector)
		{
			return new Vector3(vector.x, 0f, vector.z);
		}
	}
}
