//The state that the game's scripts share
public class Communicator {

	private static Communicator instance;

	public int gameState;	//0 is play; TankMovement sets 3 when the tank is destroyed

	public static Communicator GetInstance()
	{
		if (instance == null)
		{
			instance = new Communicator();
		}
		return instance;
	}
}
