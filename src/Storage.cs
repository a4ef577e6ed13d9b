/*
 * Loads prefabs from Resources into in-memory lookup tables and hands them out by enum key. Awaken
 * does the loading once: snake part prefabs, then the fixed gameplay objects, then the tutorial
 * arrows, and last the road objects for the theme that follows from the user's selected snake.
 * loadRoadObjects can be called again to switch theme, which rebuilds the static and dynamic
 * tables. Every getter returns null for a key that was not loaded.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class Storage : MonoBehaviour
{
    /// <summary>
    /// Awake sets this to the most recent component, so Instance returns null until some Storage
    /// has run Awake.
    /// </summary>
    private static Storage _inst = null;

    /// <summary>
    /// Lets Awaken load only once per component; later calls keep the loaded tables.
    /// </summary>
    private bool awaken;

    /// <summary>
    /// Theme-dependent road prefabs, emptied and refilled by each loadRoadObjects call.
    /// </summary>
    private Dictionary<eRoadObjectType, UnityEngine.Object> staticRoadObjects = new Dictionary<eRoadObjectType, UnityEngine.Object>();
    private Dictionary<eObstacleType, UnityEngine.Object> dynamicRoadObjects = new Dictionary<eObstacleType, UnityEngine.Object>();
    /// <summary>
    /// Theme-independent prefabs from loadFixGameObjects, left alone when the theme changes.
    /// </summary>
    private Dictionary<eRoadObjectType, UnityEngine.Object> gameObjects = new Dictionary<eRoadObjectType, UnityEngine.Object>();

    /// <summary>
    /// One row per snake skin, each ordered head, body, then tail when the row has one.
    /// </summary>
    [HideInInspector] public UnityEngine.Object[][] snakeElems;
    /// <summary>
    /// Three arrow prefabs, indexed 0 to 2 in the order Awaken loads them.
    /// </summary>
    [HideInInspector] public UnityEngine.Object[] tutorialArrows;


    public static Storage Instance
    {
        get { return _inst; }
    }


    void Awake()
    {
        _inst = this;
    }


    public void Awaken()
    {
        if (awaken)
            return;

        awaken = true;
        initSnakeObjects();
        init();

        tutorialArrows = new UnityEngine.Object[] { 
            Resources.Load("GameObjects/marker_arrow_red"),
            Resources.Load("GameObjects/marker_arrows"), 
            Resources.Load("GameObjects/marker_arrow_front") };

        // This is the first use of User here, so the first call may also create and load the saved
        // user data.
        loadRoadObjects(User.Instance.getRoadTheme());
    }


    /// <summary>
    /// Calling it again rebuilds gameObjects from scratch and checks the Easter period again for
    /// the fruits.
    /// </summary>
    public void init()
    {
        loadFixGameObjects();
    }


    /// <summary>
    /// The theme number is cast to eRoadTheme without a range check, and the enum name goes into
    /// every path: for a member named N the folder is ThemeN.
    /// </summary>
    public void loadRoadObjects(int theme)
    {
        // Both tables are emptied first because Dictionary.Add throws on an existing key, so a
        // second theme load would fail on its first entry.
        dynamicRoadObjects.Clear();
        staticRoadObjects.Clear();

        // This drops the previous theme's unreferenced assets; the call runs asynchronously and
        // the loads below do not wait for it.
        Resources.UnloadUnusedAssets();

        eRoadTheme thm = (eRoadTheme)theme;

        // Every obstacle value across all rows of GameBalance.OBSTACLES must be distinct, since a
        // repeat makes Add throw and leaves the table half filled.
        for(int i = 0; i < GameBalance.OBSTACLES.Length; ++i)
            for (int j = 0; j < GameBalance.OBSTACLES[i].Length; ++j)
            {
                // Resources.Load gives null for a path with no asset, and that null is stored, so
                // a missing asset looks the same as a missing key.
                UnityEngine.Object obs = Resources.Load(Util.getObstacleResourceName((eObstacleType)GameBalance.OBSTACLES[i][j], thm));
                dynamicRoadObjects.Add((eObstacleType)GameBalance.OBSTACLES[i][j], obs);
            }


        // Runs from _1x1_fence up to but not including PORTAL_START_EXIT. A type added inside this
        // span needs a matching asset in each theme folder.
        for (eRoadObjectType t = eRoadObjectType._1x1_fence; t < eRoadObjectType.PORTAL_START_EXIT; ++t)
        {
            UnityEngine.Object stObj = Resources.Load("Theme" + thm.ToString() + "/" + Util.getRoadObjectName(t.ToString()));
            staticRoadObjects.Add(t, stObj);
        }

        // For a theme member named N the path is ThemeN/FrogN. Its key comes from
        // RoadObject.getFrogType and must lie outside both enumerated spans, or Add throws.
        UnityEngine.Object stSpcObj = Resources.Load("Theme" + thm.ToString() + "/Frog" + thm.ToString());
        staticRoadObjects.Add(RoadObject.getFrogType(thm), stSpcObj);

        // The second span includes both ends, _1x1_death_floor through StartFL.
        for(eRoadObjectType t = eRoadObjectType._1x1_death_floor; t <= eRoadObjectType.StartFL; ++t)
        {
            UnityEngine.Object stObj = Resources.Load("Theme" + thm.ToString() + "/" + Util.getRoadObjectName(t.ToString()));
            staticRoadObjects.Add(t, stObj);
        }
    }


    public UnityEngine.Object getStaticRoadObject(eRoadObjectType rot)
    {
        // Returns null before the first loadRoadObjects call and for types outside the loaded
        // spans.
        return staticRoadObjects.ContainsKey(rot) ? staticRoadObjects[rot] : null;
    }


    public UnityEngine.Object getDynamicRoadObject(eObstacleType ot)
    {
        return dynamicRoadObjects.ContainsKey(ot) ? dynamicRoadObjects[ot] : null;
    }


    public void loadFixGameObjects()
    {
        // The eleven types are distinct, as a repeat would make Add throw.
        eRoadObjectType[] freeObjects = { eRoadObjectType.Gate, 
                                             eRoadObjectType.GateSwitch,
                                             eRoadObjectType.Fruit_Pear,
                                             eRoadObjectType.Fruit_Orange,
                                             eRoadObjectType.Fruit_Apple,
                                             eRoadObjectType.EggInvincible,
                                             eRoadObjectType.EggTimer,
                                             eRoadObjectType.EggLife,
                                             eRoadObjectType.SpikeTrap,
                                             eRoadObjectType.Coin,
										     eRoadObjectType.ButterFly};

        gameObjects.Clear();

        for (int i = 0; i < freeObjects.Length; ++i )
        {
            UnityEngine.Object obj = null;

            switch (freeObjects[i])
            {
                // Only the switch has a fixed path here. Gate and the remaining types take the
                // default branch.
                case eRoadObjectType.GateSwitch:
                    obj = Resources.Load("GameObjects/Switcher");
                    break;

                case eRoadObjectType.Fruit_Pear:
                case eRoadObjectType.Fruit_Orange:
                case eRoadObjectType.Fruit_Apple:
                    // During the Easter period the fruits load Egg_ prefabs named after the enum
                    // member, for example GameObjects/Egg_Fruit_Pear.
                    if (Util.isEasterPeriod(false))
                        obj = Resources.Load("GameObjects/Egg_" + freeObjects[i].ToString());
                    else
                        obj = Resources.Load(Util.getROGameObjectResName(freeObjects[i]));
                    break;

                default:
                    obj = Resources.Load(Util.getROGameObjectResName(freeObjects[i]));
                    break;
            }

            // The entry is stored even when the load returned null, so getFixGameObject returns
            // null for it just as for an unknown type.
            gameObjects.Add(freeObjects[i], obj);
        }
    }


    public UnityEngine.Object getFixGameObject(eRoadObjectType rot)
    {
        return gameObjects.ContainsKey(rot) ? gameObjects[rot] : null;
    }
    


    /// <summary>
    /// Builds twenty rows. The Conga_Line row (index 8) and the Bunny row (index 19) hold only a
    /// head and a body, so code reading index 2 of a row must check its Length first.
    /// </summary>
    private void initSnakeObjects()
    {
        snakeElems = new UnityEngine.Object[][]
        {
            new UnityEngine.Object[] {
                Resources.Load("SnakePrefabs/Snake_Green_Head"),
                Resources.Load("SnakePrefabs/Snake_Green_Body"),
                Resources.Load("SnakePrefabs/Snake_Green_Tail")
            },

            new UnityEngine.Object[] {
                Resources.Load("SnakePrefabs/Blue_Racer_Head"),
                Resources.Load("SnakePrefabs/Blue_Racer_Body"),
                Resources.Load("SnakePrefabs/Blue_Racer_Tail")
            },

            new UnityEngine.Object[] {
                Resources.Load("SnakePrefabs/Milk_Snake_Head"),
                Resources.Load("SnakePrefabs/Milk_Snake_Body"),
                Resources.Load("SnakePrefabs/Milk_Snake_Tail")
            },

            new UnityEngine.Object[] {
                Resources.Load("SnakePrefabs/Ratsnake_Head"),
                Resources.Load("SnakePrefabs/Ratsnake_Body"),
                Resources.Load("SnakePrefabs/Ratsnake_Tail")
            },

            new UnityEngine.Object[] {
                Resources.Load("SnakePrefabs/Python_Head"),
                Resources.Load("SnakePrefabs/Python_Body"),
                Resources.Load("SnakePrefabs/Python_Tail")
            },

            new UnityEngine.Object[] {
                Resources.Load("SnakePrefabs/Corn_Snake_Head"),
                Resources.Load("SnakePrefabs/Corn_Snake_Body"),
                Resources.Load("SnakePrefabs/Corn_Snake_Tail")
            },

            new UnityEngine.Object[] {
                Resources.Load("SnakePrefabs/Cobra_Head"),
                Resources.Load("SnakePrefabs/Cobra_Body"),
                Resources.Load("SnakePrefabs/Cobra_Tail")
            },

            new UnityEngine.Object[] {
                Resources.Load("SnakePrefabs/Train_Head"),
                Resources.Load("SnakePrefabs/Train_Body"),
                Resources.Load("SnakePrefabs/Train_Tail")
            },

            new UnityEngine.Object[] {
                Resources.Load("SnakePrefabs/Conga_Line_Head"),
                Resources.Load("SnakePrefabs/Conga_Line_Body")
            },

            new UnityEngine.Object[] {
                Resources.Load("SnakePrefabs/Truck_Head"),
                Resources.Load("SnakePrefabs/Truck_Body"),
                Resources.Load("SnakePrefabs/Truck_Tail")
            },

            new UnityEngine.Object[] {
                Resources.Load("SnakePrefabs/Dragon_Head"),
                Resources.Load("SnakePrefabs/Dragon_Body"),
                Resources.Load("SnakePrefabs/Dragon_Tail")
            },

            new UnityEngine.Object[] {
                Resources.Load("SnakePrefabs/Metro_Head"),
                Resources.Load("SnakePrefabs/Metro_Body"),
                Resources.Load("SnakePrefabs/Metro_Tail")
            },

            new UnityEngine.Object[] {
                Resources.Load("SnakePrefabs/Kingsnake_Head"),
                Resources.Load("SnakePrefabs/Kingsnake_Body"),
                Resources.Load("SnakePrefabs/Kingsnake_Tail")
            },

            new UnityEngine.Object[] {
                Resources.Load("SnakePrefabs/Salt_Marsh_Snake_Head"),
                Resources.Load("SnakePrefabs/Salt_Marsh_Snake_Body"),
                Resources.Load("SnakePrefabs/Salt_Marsh_Snake_Tail")
            },

            new UnityEngine.Object[] {
                Resources.Load("SnakePrefabs/Snake_Unknown_Head"),
                Resources.Load("SnakePrefabs/Snake_Unknown_Body"),
                Resources.Load("SnakePrefabs/Snake_Unknown_Tail")
            },

             new UnityEngine.Object[] {
                Resources.Load("SnakePrefabs/Limousine_Head"),
                Resources.Load("SnakePrefabs/Limousine_Body"),
                Resources.Load("SnakePrefabs/Limousine_Tail")
            },

            new UnityEngine.Object[] {
                Resources.Load("SnakePrefabs/Garter_Head"),
                Resources.Load("SnakePrefabs/Garter_Body"),
                Resources.Load("SnakePrefabs/Garter_Tail")
            },

            new UnityEngine.Object[] {
                Resources.Load("SnakePrefabs/Sand_Boa_Head"),
                Resources.Load("SnakePrefabs/Sand_Boa_Body"),
                Resources.Load("SnakePrefabs/Sand_Boa_Tail")
            },

            new UnityEngine.Object[] {
                Resources.Load("SnakePrefabs/Coral_Snake_Head"),
                Resources.Load("SnakePrefabs/Coral_Snake_Body"),
                Resources.Load("SnakePrefabs/Coral_Snake_Tail")
            },

             new UnityEngine.Object[] {
                Resources.Load("SnakePrefabs/Bunny_Head"),
                Resources.Load("SnakePrefabs/Bunny_Body")
            }

        };
    }
}
