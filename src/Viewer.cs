using Vuforia;
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic; //Para el manejo de listas

//Viewer class
// 1) Declaración de enumerados de estados del robot
//
// 2) Declaración de variables de tipo privado y de tipo público
// 	ESPACIO PARA INCLUIR LAS VARIABLES GLOBALES DE LA CLASE PARA 
//  GESTIONAR EL PROGRAMA
//
// 3)
// Start()
// Setup()
// SetupUI()
public class Viewer : MonoBehaviour
{
	//==========================================
	// Declaración de enumerados para el robot
	//==========================================
	private enum ViewerRobotStates {None,Walking_N,Walking_S,Walking_E,Walking_W,Pause};

	//==========================================
	// Declaración de variables de instancia
	//==========================================
	public GameObject StormTrooper;
	private Text _CameraInfo;
	private Text _TileInfo;

	private List<GameObject> TilesList;
	private int _CurrentTile;
    private GameObject Tile_N, Tile_S, Tile_E, Tile_W;

    private ViewerRobotStates _RobotState;
    private ViewerRobotStates _RobotStateBackup;
    private bool _WaitPointReaced;
    public float WakingSpeed = 10; // [m/s]


	//==========================================
	// Métodos de clase para gestión 
	// del programa 
	//==========================================

	//-------------
	// Métodos de inicio
	//-------------

	// Inicio de la aplicación 
	private void Start () 
	{
		Setup();
		SetupUI();
	}


	//-------------
	// Métodos de actualización
	//-------------
	void Update () 
	{
		// Input is read first so a key press takes effect this frame. The UI is updated last so it
		// shows the moved position.
		KeyboardInputs();
		UpdateRobotState();
		UpdateUI();
	}

	//-------------
	// Métodos locales para gestión 
	// de inicio de variables del programa 
	//
	// 	Se puede añadir más funciones de SETUP 
	//-------------


	// Inicio de variables 
	private void Setup()
	{
        //Posición inicial del robot
        if(StormTrooper != null)
        {
			// The origin is the tile centre, where every walking lap also ends.
			StormTrooper.transform.position = Vector3.zero;
			StormTrooper.transform.rotation = Quaternion.identity;
        }

		// Metimos todos los objetos hijos en una lista de objetos 
		if(transform.childCount > 0)
		{
			// Creamos una nueva lista con cada objeto Hijo
			TilesList = new List<GameObject>(transform.childCount);
			for (int i=0; i<transform.childCount; i++)
			{
				GameObject _tile = transform.GetChild(i).gameObject;
				// Only the current tile stays active. Instantiate clones it while it is active, so
				// the copies show too.
				_tile.SetActive(false);
				TilesList.Add(_tile);
			}

			// Fuerzo la inicialización del objeto de la posición 0
			_CurrentTile = 0; 
			TilesList[_CurrentTile].SetActive(true);
			
			// Creamos los tiles complementarios
			UpdateComplementsTiles();
		}
	}

	//--------------
	// Configuración de los elementos UI
	//--------------
	private void SetupUI()
	{
		// Camera Text Info
		GameObject CameraInfo = GameObject.Find("Camera Info");
		// Both texts must exist and be active under these exact names, because GameObject.Find
		// skips inactive objects.
		_CameraInfo = CameraInfo.GetComponent<Text>() as Text;


		// Part name Text info
		GameObject PartNameInfo = GameObject.Find("Tile Info");
		_TileInfo = PartNameInfo.GetComponent<Text>() as Text;
 	}



	//-------------
	// Métodos locales para gestión 
	// de la actualización del programa
	// 
	// 	Se puede añadir más funciones de UPDATE 
	//-------------
	// Actualización del estado del programa dependiendo de las 
	// pulsaciones del teclado
	private void KeyboardInputs()
	{
		//Navegación hacia adelante y hacia atras de la lista de Tiles
		if(Input.GetKeyDown(KeyCode.PageDown))
		{
			// PageDown steps back and PageUp steps forward through the tiles.
			LoadPrevTile();
		}

		if(Input.GetKeyDown(KeyCode.PageUp))
		{
			LoadNextTile();
		}


		//PARA EL CONTROL DEL PERSONAJE 

		//Generamos máquina de estados de posibilidad de pausa
		if(Input.GetKeyDown(KeyCode.Space))
		{
			// Pausing stores the running state, and a second Space restores it, even when that
			// state was None.
			if (_RobotState != ViewerRobotStates.Pause)
			{
				_RobotStateBackup = _RobotState;
				_RobotState = ViewerRobotStates.Pause;
			}
			else
			{
				_RobotState = _RobotStateBackup;
			}
			
		}

		//Generamos la posibilidad de detener el movimiento
		if(Input.GetKeyDown(KeyCode.Escape))
		{
			_RobotState = ViewerRobotStates.None;
			_WaitPointReaced = false;
			
			//Situamos el robot en su posición inicial 
			StormTrooper.transform.position = Vector3.zero;
			StormTrooper.transform.rotation = Quaternion.identity;
		}

		// Arrow keys are read only when idle, so a walk cannot be redirected or started while
		// paused.
		if (_RobotState == ViewerRobotStates.None)
		{
			//Generamos el cambio de estado hacia adelante 
			if(Input.GetKeyDown(KeyCode.UpArrow))
			{
				_RobotState = ViewerRobotStates.Walking_N;
			}
			if(Input.GetKeyDown(KeyCode.DownArrow))
			{
				_RobotState = ViewerRobotStates.Walking_S;
			}
			if(Input.GetKeyDown(KeyCode.LeftArrow))
			{
				_RobotState = ViewerRobotStates.Walking_W;
			}
			if(Input.GetKeyDown(KeyCode.RightArrow))
			{
				_RobotState = ViewerRobotStates.Walking_E;
			}

		}

		
	}

	private void LoadNextTile()
	{
		if ( TilesList.Count > 0)
		{
			TilesList[_CurrentTile].SetActive(false);

			_CurrentTile++;

			// The index wraps both ways. With 3 tiles, next from 2 gives 0 and previous from 0
			// gives 2.
			if(_CurrentTile >= TilesList.Count)
			{
				_CurrentTile = 0; 
			}

			TilesList[_CurrentTile].SetActive(true);

			// Creamos los tiles complementarios
			UpdateComplementsTiles();
		}	
	}

	private void LoadPrevTile()
	{
		if ( TilesList.Count > 0)
		{
			TilesList[_CurrentTile].SetActive(false);

			_CurrentTile--;

			if( _CurrentTile < 0)
			{
				_CurrentTile = TilesList.Count - 1; 
			}

			TilesList[_CurrentTile].SetActive(true);

			//Creamos los prefabs complementarios
			UpdateComplementsTiles();
		}	
	}
	
	private void UpdateComplementsTiles()
	{
		// Old copies are destroyed first, so each tile change leaves exactly four.
		if (Tile_N) Destroy(Tile_N);
		// Copies sit 150 units out on each axis, matching the wrap thresholds in UpdateRobotState.
		// They have no parent, so they never enter TilesList.
		Tile_N = Instantiate(TilesList[_CurrentTile], new Vector3 (0f, 0f, 150f), Quaternion.identity);
		
		if (Tile_S) Destroy(Tile_S);
		Tile_S = Instantiate(TilesList[_CurrentTile], new Vector3 (0f, 0f, -150f), Quaternion.identity);
		
		if (Tile_E) Destroy(Tile_E);
		Tile_E = Instantiate(TilesList[_CurrentTile], new Vector3 (150f, 0f, 0f), Quaternion.identity);
		
		if (Tile_W) Destroy(Tile_W);
		Tile_W = Instantiate(TilesList[_CurrentTile], new Vector3 (-150f, 0f, 0f), Quaternion.identity);
	}

	private void UpdateRobotState()
	{
		switch(_RobotState)
		{
			//--------------------
			// ESTADO IDLE
			// Mantenemos el estado de la máquina prendido,
			// aunque no esté realizando alguna acción.
			//--------------------
			case ViewerRobotStates.None:
			//Nada que actualizar
				break;

            //--------------------
            // ESTADO DE PAUSA
            //--------------------
            case ViewerRobotStates.Pause:
                //Nada que actualizar
                break;


			//--------------------
            // CASO DE AVANZAR HACIA EL NORTE 
			//--------------------
            case ViewerRobotStates.Walking_N:
			// Yaw 0 faces +z, so forward below points north. The other cases use 180, 90 and -90.
			StormTrooper.transform.eulerAngles = new Vector3(0,0,0);
			// The step is deltaTime times speed. For example, 10 m/s at 60 fps moves about 0.17
			// units per frame.
			StormTrooper.transform.position += StormTrooper.transform.forward*Time.deltaTime*WakingSpeed;

            if(!_WaitPointReaced)
            {
				// Crossing the tile edge at z 150 jumps the figure to z -150, the same spot on the
				// south copy, so it seems to walk onto the next tile. _WaitPointReaced records
				// that the jump has happened.
				if(StormTrooper.transform.position.z >= 150)
				{
					_WaitPointReaced = true;
					StormTrooper.transform.position = new Vector3(0,0,-150);
				}
            }
            else
            {
				// Second half of the lap: once back at z 0 the figure snaps to the origin and goes
				// idle. At 10 m/s the 300-unit lap takes 30 s.
				if(StormTrooper.transform.position.z >= 0)
				{
					_WaitPointReaced = false;
					StormTrooper.transform.position = Vector3.zero;
					_RobotState = ViewerRobotStates.None;
				}
            }

			break;

            //--------------------
            // CASO DE RETROCEDER HACIA EL SUR 
            //--------------------
            case ViewerRobotStates.Walking_S:
			StormTrooper.transform.eulerAngles = new Vector3(0,180,0);

			StormTrooper.transform.position += StormTrooper.transform.forward*Time.deltaTime*WakingSpeed;

            if(!_WaitPointReaced)
            {
				// Mirror of the north case, with the comparisons and signs reversed.
				if(StormTrooper.transform.position.z <= -150)
				{
					_WaitPointReaced = true;
					StormTrooper.transform.position = new Vector3(0,0,150);
				}
            }
            else
            {
				if(StormTrooper.transform.position.z <= 0)
				{
					_WaitPointReaced = false;
					StormTrooper.transform.position = Vector3.zero;
					_RobotState = ViewerRobotStates.None;
				}
            }
			break;


            //--------------------
            // CASO DE AVANZAR HACIA EL ESTE 
            //--------------------
            case ViewerRobotStates.Walking_E:
			StormTrooper.transform.eulerAngles = new Vector3(0,90,0);
			StormTrooper.transform.position += StormTrooper.transform.forward*Time.deltaTime*WakingSpeed;

            if(!_WaitPointReaced)
            {
				// Same lap along x: the jump happens at 150, and the figure stops back at 0.
				if(StormTrooper.transform.position.x >= 150)
				{
					_WaitPointReaced = true;
					StormTrooper.transform.position = new Vector3(-150,0,0);
				}
            }
            else
            {
				if(StormTrooper.transform.position.x >= 0)
				{
					_WaitPointReaced = false;
					StormTrooper.transform.position = Vector3.zero;
					_RobotState = ViewerRobotStates.None;
				}
            }
			break;
			

            //--------------------
            // CASO DE AVANZAR HACIA EL OESTE 
            //--------------------
            case ViewerRobotStates.Walking_W:
			StormTrooper.transform.eulerAngles = new Vector3(0,-90,0);

			StormTrooper.transform.position += StormTrooper.transform.forward*Time.deltaTime*WakingSpeed;

			if(!_WaitPointReaced)
			{	
				// Mirror of the east case, with the comparisons and signs reversed.
				if(StormTrooper.transform.position.x <= -150)
				{
					_WaitPointReaced = true;
					StormTrooper.transform.position = new Vector3(150,0,0);
				}
			}
			else
			{
				if(StormTrooper.transform.position.x <= 0)
				{
					_WaitPointReaced = false;
					StormTrooper.transform.position = Vector3.zero;
					_RobotState = ViewerRobotStates.None;
				}
			}
			break;
		}
	}

	// Gestión de la Interfaz de usuario (modificación de textos)
	//
	//	Opciones que tenemos para mostrar:
	//	 - Posición actual del personje
	//	 - Estado actual del personaje 
	//	 - Nombre del recinto en el que nos encontramos
	private void UpdateUI()
	{
        // Actualizando el estado de la posición del personaje

		if(_RobotState == ViewerRobotStates.Pause)
		{
            // While paused, show the state that will resume rather than Pause.
            _CameraInfo.text = "POSITION = "+ StormTrooper.transform.position.ToString()+"     "+ _RobotStateBackup.ToString();
		}
		else
		{
            _CameraInfo.text = "POSITION = "+ StormTrooper.transform.position.ToString()+"     "+ _RobotState.ToString();
		}


        // Actualizando el estado del recinto del robot
        _TileInfo.text = "Tile Name = "+ TilesList[_CurrentTile].name;
	}
}
