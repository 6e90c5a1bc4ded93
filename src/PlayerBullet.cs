using UnityEngine;

// Пуля игрока
class PlayerBullet : MonoBehaviour
{
	// Точка назначения пули
	[HideInInspector]
	public Vector3 TargetPosition;

	// Начальная точка вылета пули
	private Vector3 SpawnPosition;

	// Начальное время жизни пули
	private float StartTime;
	// Коэффициент плавного распределения
	private float VelocityOffset;
	
	// срелять левее или правее
	private bool DoLeft;
	private bool DoRight;
	private bool DoFarLeft;
	private bool DoFarRight;
	private bool SetDirection;
	
	// Сила пули
	[HideInInspector]
	public float Strength = 10.0f;
	
	// Скорость пули, метер в секунду
	private float MeterPerSeconds = 8.0f;
	// Максимальная дистанция полета пули от пушки до цели
	public static int BulletLifeInMeters = 6;

	/// <summary>
	/// Returns a direction rather than a point: the forward vector of BulletLifeInMeters length
	/// tilted by degree and converted to world space.
	/// </summary>
	static Vector3 GetLeftAngleTarget(Transform trans, Vector3 position, float degree) {
		Quaternion rotation = Quaternion.AngleAxis(degree, Vector3.left);
		Vector3 start = (Vector3.forward * BulletLifeInMeters);
		Vector3 newDirection = rotation * start;
		return trans.TransformDirection(newDirection);
	}

	static Vector3 GetRightAngleTarget(Transform trans, Vector3 position, float degree) {
		Quaternion rotation = Quaternion.AngleAxis(degree, Vector3.right);
		Vector3 start = (Vector3.forward * BulletLifeInMeters);
		Vector3 newDirection = rotation * start;
		return trans.TransformDirection(newDirection);
	}

	void SetEnergy(float energy)
	{
		Strength = energy;
	}

	void SetLeft()
	{
		DoLeft = true;
		SetDirection = true;
	}
	
	void SetRight()
	{
		DoRight = true;
		SetDirection = true;
	}
	
	void SetFarLeft()
	{
		DoFarLeft = true;
		SetDirection = true;
	}
	
	void SetFarRight()
	{
		DoFarRight = true;
		SetDirection = true;
	}
	
	void Start()
	{
		SpawnPosition = transform.position;
		StartTime = Time.fixedTime;
		
		TargetPosition = SpawnPosition;
		// Without a direction the bullet travels 6 units forward along z.
		TargetPosition.z += 6.0f;

		// Flight time in seconds: 6 units at 8 per second gives 0.75 s.
		VelocityOffset = Vector3.Distance(SpawnPosition, TargetPosition) / MeterPerSeconds;
	}
	
	void Update()
	{
		float tt = Time.fixedTime - StartTime;
		
		// The fan offset is applied once, on the first Update, because the direction messages
		// arrive after Instantiate but before Start. Left moves the target to (x-1, z+5) and far
		// left to (x-2, z+4).
		if(SetDirection) {
			if(DoLeft) {
				TargetPosition.x -= 1.0f;
				TargetPosition.z -= 1.0f;
			}
			if(DoRight) {
				TargetPosition.x += 1.0f;
				TargetPosition.z -= 1.0f;
		}
			if(DoFarLeft) {
				TargetPosition.x -= 2.0f;
				TargetPosition.z -= 2.0f;
			}
			if(DoFarRight) {
				TargetPosition.x += 2.0f;
				TargetPosition.z -= 2.0f;
			}
			SetDirection = false;
		}

		// Lerp clamps at 1, so the bullet stops on the target, and is destroyed once its flight
		// time is over.
		transform.position = Vector3.Lerp(SpawnPosition, TargetPosition, tt/VelocityOffset);
		
		if(tt >= VelocityOffset) {
			Destroy(gameObject);
		}
	}
}
