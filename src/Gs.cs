/// <summary>Named values of the game tables (plane types and states, units, warehouses).</summary>
public class Gs
{
	public const int PassengerPlane = 0;
	public const int CargoPlane = 1;

	public enum OrderStatus { Ok = 0 }
	public enum LifeTimeLeft { NG = 0 }
	public enum DistanceUnits { KM = 0, MILE = 1 }
	public enum CargoWarehouse { NONE = 0, OK = 1 }
}
