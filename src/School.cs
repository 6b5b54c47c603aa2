/*
 * Keeps a bus parked on a circle for a countdown scaled by difficulty, then hands it to its
 * CarMovement and Bus components and watches for its return. Start hides the students and shows a
 * countdown. FixedUpdate snaps the bus onto the circle on its first frame and counts up to
 * spawnTime. At spawn it configures the car, registers it with the Game Manager and reveals the
 * students. After that it stops the car once it is back near its starting point.
 */
using UnityEngine;

public class School : MonoBehaviour
{

    public float spawnTime;

    public int maxNumberOfStudents;

    GameObject[] destinations;

    public GameObject circle;

    public bool turnClockwise;



    private float anglePosition;
    private float timer;

    private bool busSpawned;

    /// <summary>
    /// Read once in Start; it divides spawnTime and speeds up oneRoundTimer by the same factor.
    /// </summary>
    private float difficultyCoefficient;

    private GameObject countdownText;

    private Vector3 initialPosition;

    private CarMovement car;
    private float oneRoundTimer;

    private bool firstFrame = true;
    // Use this for initialization
    void Start()
    {
        car = GetComponent<CarMovement>();
        difficultyCoefficient = GameData.getDifficultyCoefficient();
        // A higher difficulty shortens the wait: spawnTime 10 with a coefficient of 2 becomes 5.
        spawnTime = spawnTime * (1f / difficultyCoefficient);

        anglePosition = circle.GetComponent<Circle>().getAngleOfObject(gameObject);
        destinations = GameObject.FindGameObjectsWithTag("Student");

        countdownText = Instantiate<GameObject>(Resources.Load<GameObject>("CountdownText"));
        countdownText.GetComponent<CountdownText>().initialize(CountdownText.CountdownType.SCHOOL, gameObject);

        // Students stay hidden until the bus leaves: each tagged object's parent is deactivated
        // here and reactivated at spawn.
        for (int i = 0; i < destinations.Length; i++)
        {
            destinations[i].transform.parent.gameObject.SetActive(false);
            Transform studentTransform = destinations[i].transform.parent.Find("Student");
            studentTransform.position = new Vector3(studentTransform.position.x, 0.15f, studentTransform.position.z);
            
        }

        transform.position = new Vector3(transform.position.x,0.05f,transform.position.z);
        // Captured before the first-frame snap in FixedUpdate, and later used as the point where
        // the returning car is stopped.
        initialPosition = transform.position;
        transform.Find("Egzoz").GetComponent<ParticleSystem>().enableEmission = false;
    }

    void FixedUpdate()
    {
        if (!busSpawned)
        {
            if (firstFrame)
            {
                firstFrame = false;
                // Bir kere cizge disinda bir araba acildiginda cizgi etrafinda glitch yaratiyordu. Bu yuzden frame 1'deki pozisyonu circle fonksiyonlariyla posa atiyorum.
                anglePosition = circle.GetComponent<Circle>().getAngleOfObject(gameObject);
                transform.position = circle.GetComponent<Circle>().getPositionFromAngle(anglePosition);
                transform.localRotation = Quaternion.Euler(0, anglePosition, 0);
            }

            
            timer += Time.deltaTime;
            // Runs once, because busSpawned is set below; after that timer keeps its last value.
            if (timer > spawnTime)
            {
                car.enabled = true;
                GetComponent<Bus>().enabled = true;
                car.setActiveCircle(circle);
                car.setAnglePosition(anglePosition);
                car.changeClockwise(turnClockwise);
                car.GetComponent<Bus>().setDestinations(destinations, maxNumberOfStudents);



                GameObject gm = GameObject.Find("Game Manager");
                gm.GetComponent<Objects>().addCar(car);
                gm.GetComponent<ConvoyManager>().attachCarID(car);
                
                busSpawned = true;

                for (int i = 0; i < destinations.Length; i++)
                {
                    destinations[i].transform.parent.gameObject.SetActive(true);
                }

                Destroy(countdownText);
                
            }
        }
        else // Okul arabasi spawn edilmis ise
        {
            // Without this grace period the check would fire at once, since the car starts on this
            // circle right next to initialPosition.
            oneRoundTimer += Time.deltaTime * difficultyCoefficient;
            if (car.getActiveCircle() == circle && oneRoundTimer > 2)
            {

                // Artik okula donerken araba mark etmesin
                car.deactivateReverseMarkMesh();

                // Araba cikis noktasina dondugu zaman artik hareketini kapat ve cikis noktasindan ayrilmasini sagla
                if (Vector3.Distance(car.transform.position, initialPosition) < 0.25f)
                {
                    // Aktif merkezi degistirmek yerine etkinleştirme yapiyoruz
                    car.enabled = false;
                }
            }
        }
    }

    public float getRemainingTime()
    {
        // Counts down to the spawn and then stays negative by the overshoot; for example,
        // spawnTime 5 and timer 3.2 give 1.8.
        return spawnTime - timer;
    }
}
