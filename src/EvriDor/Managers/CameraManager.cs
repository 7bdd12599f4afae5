using UnityEngine;

namespace EvriDor.Managers
{
	public class CameraManager : WSingleton<CameraManager>
	{
		/// <summary>
		/// The game camera. PlayerBall keeps it 50 above the ball while playing.
		/// </summary>
		public GameObject mainCamGo;

		private CameraManager() { }

		public override void OnSingletonInit()
		{
			base.OnSingletonInit();

			mainCamGo = GameObject.Instantiate(ResourcesManager.Instance.CreateCamera(GameController.GameMode.Level));
			mainCamGo.name = "MainCamera";
		}

		/// <summary>
		/// Puts the camera back 50 above the ball's start, at the z PlayerBall keeps it on.
		/// </summary>
		public void InitCamera()
		{
			mainCamGo.transform.position = new Vector3(0, 16.4f + 50f, 127f);
		}
	}

}
