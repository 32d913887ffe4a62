/*
 * Name lookups over cameras and transform hierarchies, returning the first match or null. The
 * child searches recurse depth-first, testing the start transform itself before its children in
 * index order; the parent searches walk up from the start transform; findAnywhere searches the
 * active scene's roots with findChild.
 */
using UnityEngine;
using UnityEngine.SceneManagement;  // For the GetActiveScene call

// Utility component to find child components in hierarchy
public static class FindTransform
{
    public static Camera findCamera( string strCameraName ) {
        // Camera.allCameras lists only enabled cameras, so a disabled camera is never found.
        Camera[] ca = Camera.allCameras;
        for ( int i=0; i<ca.Length; ++i ) {
            if ( ca[i].name == strCameraName ) {
                return ca[i];
            }
        }
        return null;
    }

    /// <summary>
    /// Returns the first camera in allCameras order whose name contains the substring.
    /// </summary>
    public static Camera findCameraContains( string strCameraNameSubstring ) {
        Camera[] ca = Camera.allCameras;
        for ( int i=0; i<ca.Length; ++i ) {
            if ( ca[i].name.Contains( strCameraNameSubstring ) ) {
                return ca[i];
            }
        }
        return null;
    }

    /// <summary>
    /// Depth-first: a match deep in the first child's subtree wins over a direct child later in
    /// order, and inactive children are searched too.
    /// </summary>
    public static Transform findChild( Transform tBase, string strFind ) {
        if ( tBase == null ) {
            return null;
        }
        if ( tBase.name == strFind ) {
            return tBase;
        }

        Transform tChild = null;
        for ( int i=0; i<tBase.childCount; ++i ) {
            tChild = findChild( tBase.GetChild( i ), strFind );
            if ( tChild != null ) {
                return tChild;
            }
        }
        return null;
    }

    public static Transform findChildCaseInsensitive( Transform tBase, string strFind ) {
        if ( tBase == null ) {
            return null;
        }
        // Both names are lowered on every call, and each recursion level lowers strFind again.
        string nameNormalized = strFind.ToLower();
        if ( tBase.name.ToLower() == nameNormalized ) {
            return tBase;
        }

        Transform tChild = null;
        for ( int i=0; i<tBase.childCount; ++i ) {
            tChild = findChildCaseInsensitive( tBase.GetChild( i ), strFind );
            if ( tChild != null ) {
                return tChild;
            }
        }
        return null;
    }

    public static Transform findChildContains( Transform tBase, string strFind ) {
        if ( tBase == null ) {
            return null;
        }
        // Substring test, case-sensitive, so "Btn" matches "PlayBtn" but not "playbtn".
        if ( tBase.name.Contains( strFind ) == true ) {
            return tBase;
        }

        Transform tChild = null;
        for ( int i=0; i<tBase.childCount; ++i ) {
            tChild = findChildContains( tBase.GetChild( i ), strFind );
            if ( tChild != null ) {
                return tChild;
            }
        }
        return null;
    }

    public static Transform findParent( Transform tBase, string strFind ) {
        if ( tBase == null ) {
            return null;
        }

        // The start transform itself is checked before its ancestors.
        for ( Transform tFind = tBase; tFind != null; tFind = tFind.parent ) {
            if ( tFind.name == strFind ) {
                return tFind;
            }
        }

        return null;
    }

    public static Transform findParentContains( Transform tBase, string strFind ) {
        if ( tBase == null ) {
            return null;
        }

        for ( Transform tFind = tBase; tFind != null; tFind = tFind.parent ) {
            if ( tFind.name.Contains( strFind ) ) {
                return tFind;
            }       
        }

        return null;
    }

    public static Transform findAnywhere( string strFind ) {
        Scene astrScene = SceneManager.GetActiveScene();
        // With the active scene not loaded, it falls back to FindObjectsOfType, which returns only
        // active objects, and matches names exactly.
        if ( astrScene.isLoaded == false ) {
            Object[] goAll = GameObject.FindObjectsOfType(typeof(GameObject));
            if ( goAll == null ) {
                return null;
            }
            for ( int i=0; i<goAll.Length; ++i ) {
                GameObject go = goAll[i] as GameObject;
                if ( go.name == strFind ) {
                    return go.transform;
                }
            }
            return null;
        }

        // Every root name is checked before any root is searched deeply, so a root named strFind
        // wins over a same-named child of an earlier root.
        GameObject[] goRoots = astrScene.GetRootGameObjects();
        for ( int i=0; i<goRoots.Length; ++i ) {
            if ( goRoots[i].name == strFind ) {
                return goRoots[i].transform;
            }
        }

        Transform tFind = null;
        for ( int i=0; i<goRoots.Length; ++i ) {
            tFind = findChild( goRoots[i].transform, strFind ); 
            if ( tFind != null ) {
                return tFind;
            }
        }
        return null;
    }
}
