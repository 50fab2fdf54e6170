using UnityEngine;

namespace TaldaDor.MkGo.Kernel
{
	/// <summary>
	/// サービスの基底. 毎フレーム UpdateService を呼ぶ.
	/// </summary>
	public abstract class MkService : MonoBehaviour
	{
		protected virtual void Update ()
		{
			UpdateService ();
		}

		public abstract void UpdateService ();
	}
}
