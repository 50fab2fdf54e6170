/*
 * Forces a full garbage collection of every generation from the service update whenever the frame
 * count is a multiple of the configured interval.
 */
using System;
using UnityEngine;
using TaldaDor.MkGo.Kernel;

namespace TaldaDor.MkGo.Service
{
	/// <summary>
	/// メモリサービス
	/// </summary>
	[AddComponentMenu ("MkGo/Service/Memory")]
	public class MkMemoryService : MkService
	{
		[SerializeField] private int _NeedGcCallFrameCount = 30;


		public int NeedGcCallFrameCount {
			get {
				return _NeedGcCallFrameCount;
			}
			set {
				_NeedGcCallFrameCount = value;
			}
		}

		public override void UpdateService ()
		{
			// With the default of 30, collection runs on frames 30, 60, 90 and so on; an interval
			// of zero throws DivideByZeroException.
			if (Time.frameCount % _NeedGcCallFrameCount == 0) {
				GC.Collect (GC.MaxGeneration, GCCollectionMode.Forced);
			}
		}
	}
}
