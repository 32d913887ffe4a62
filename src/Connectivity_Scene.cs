/*
 * Drives the connectivity flow as a chain of ConnectivityAIStateController children found under
 * the screen-space canvas. The first controller is picked from the navigation path left by the
 * settings screens. Each time the current controller reports done, update hands over to the
 * controller whose ID matches its Next. The previous controller's containers are passed along, and
 * each step is recorded in navigationState.
 */
using UnityEngine;
using DeadMosquito.AndroidGoodies;
using ZalleRia;

public class Connectivity_Scene : ConnectivityAIStateController {

    public GameObject screenSpaceCanvas;

    private ConnectivityAIStateController[]  controllers;
    private ConnectivityAIStateController current;

    public UnityEngine.UI.Text debugtext;

	void Start() 
    {
        if (Application.isEditor)
        {
            string s = SceneService.Previous();

            // An empty previous scene means the editor started here, so any leftover path is
            // cleared.
            if (string.IsNullOrEmpty(s))
            {
                Debug.Log("first scene in editor, clearing Navigation Path");
                navigationState.clear();
            }
            else
            {
                Debug.Log("Connectivity loaded from " + s + " Path = " + navigationState.path);
            }

           
        }

        ScreenspaceCanvasService.ScreenCamera = Camera.main;

        // Collects every controller under the canvas once; next searches only this array.
        controllers = (ScreenspaceCanvasService.CanvasTransform.GetComponentsInChildren<ConnectivityAIStateController>());
        print();

        // Settings paths are used up here and reset, and direct connect becomes DIRECT, so a later
        // visit starts at AuthCheck.
        if (navigationState.path == ConnectivityNavigationState.Path.SETTINGS_CHANGE_ACCOUNT)
        {
            ServerService.Close(string.Empty);
            navigationState.path = ConnectivityNavigationState.Path.NOT_SET;
            next("ConfirmAccount");
        }
        else if (navigationState.path == ConnectivityNavigationState.Path.SETTINGS_SETUP_ROBOT)
        {
            ServerService.Close(string.Empty);
            navigationState.path = ConnectivityNavigationState.Path.NOT_SET;
            next("SetupRobot");
        }
        else if (navigationState.path == ConnectivityNavigationState.Path.SETTINGS_DIRECT_CONNECT)
        {
            navigationState.path = ConnectivityNavigationState.Path.DIRECT;
            ServerService.Close(string.Empty);
            next("DirectConnectFromSettings");
        }
        else
        {
            navigationState.path = ConnectivityNavigationState.Path.NOT_SET;
            next("AuthCheck");
        }
	}

    public override void update()
    {
        if (current.done)
        {
            next(current.Next);
        }
    }

    private void next(string id)
    {
        for (int i = 0; i < controllers.Length; i++)
        {
            // The first controller with a matching ID wins; later duplicates in the array are
            // never reached.
            if (controllers[i].ID == id)
            {
                if (current != null)
                {
                    controllers[i].StartUpAI(current.containers);
                }
                else
                {
                    controllers[i].StartUpAI(null);
                }

                current = controllers[i];
                navigationState.next(id);
                return;
            }
        }

        // On no match, current stays as it was, so update keeps finding it done and repeats the
        // same lookup on each call.
        Debug.LogError("No ConnectivityAIStateController with ID " + id);
        print();

    }

    private void print()
    {
        string s = "Controllers\n---------\n";

        for (int i = 0; i < controllers.Length; i++ )
        {
            s += controllers[i].ID + "\n";
        }

        Debug.Log(s);
    }
}
