/*
 * Scene contract that GameForm follows: init once, update every frame, and dispose when the window
 * closes.
 */
namespace garneLixGame
{
	public abstract class SceneBase
	{
		public abstract void init();

		public abstract void update();

		public abstract void dispose();
	}
}
