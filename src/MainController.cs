/*
 * Runs a flight game. It spawns a growing line of targets ahead of the camera, shows them on a
 * radar, scores hits, burns fuel, warns on altitude and ends the flight when limits are crossed.
 * Awake looks up the cabin UI and audio, StartGame queues the first targets and releases the
 * plane, and Update then drives the instruments, hit checks, fuel, distance records and staged
 * tutorials every frame. The plane is frozen and released through stopAirplaneMotion and
 * startAirplaneMotion, which carry the velocity across the pause in lastSpeed. Static flags and
 * allFuel hold the run state, PlayerPrefs keys hold the sound choice, records and finished
 * tutorial steps, and Reset returns all of it to the pre-flight state.
 */
using System.Collections;
using System.Collections.Generic;
using Dordevel;
using UnityEngine;
using UnityEngine.UI;
using Airplane;
using Random = UnityEngine.Random;
using AirplaneCabin.Airplane;

public class MainController : MonoBehaviour
{   
    //Sound
    public GameObject audioSources;
    /// <summary>
    /// These are filled in Awake by index from the components on audioSources, so inspector values
    /// are replaced. altS plays on altitude warnings, fuelS on low fuel, landingS on gear changes
    /// and pickUpS on hits.
    /// </summary>
    public AudioSource altS,clickS,endS,fuelS,landingS,pickUpS;
    /// <summary>
    /// These are the sound toggle icons. Indices 0 and 1 are the enabled and disabled icons for a
    /// non-Russian system language, and 2 and 3 are the same pair for Russian, as picked in
    /// checkSound.
    /// </summary>
    public List<Sprite> soundS = new List<Sprite>();

    public GameObject ads;

    public GameObject terrainGen,newTarget,newPoint,airplane,cloudGen;
    public GameObject go_altitude,go_altitude_mask;

    /// <summary>
    /// Remaining fuel burns one unit per second of unfrozen flight and gains 10 per hit. It is
    /// reset to 90 by Reset and ContinueGame, and it is static, so any other code reading
    /// MainController.allFuel sees the same value.
    /// </summary>
    public static float allFuel = 90;

    /// <summary>
    /// startGame stays true until the camera passes the start terrain's length on z, engineOff
    /// gates fuel burn, and landingGearOff tracks the gear button. Reset restores all three.
    /// </summary>
    public static bool startGame = true,engineOff = true,landingGearOff=false;
    /// <summary>
    /// looseGame sets this, and ContinueGame and Reset clear it. While it is true, Update skips the
    /// altitude-limit and fuel checks.
    /// </summary>
    public static bool endGame;

    /// <summary>
    /// Targets and their radar dots are kept index-aligned: entry i of allPoints is the dot for
    /// entry i of allTargets. Hit targets are destroyed but their slots are left in the lists, so
    /// indices keep matching countRecord.
    /// </summary>
    List<GameObject> allTargets = new List<GameObject>();
    List<GameObject> allPoints = new List<GameObject>();
    /// <summary>
    /// The green tint marks the one target to hit next. Update finds that target by comparing each
    /// sprite colour to this value.
    /// </summary>
    public Color greenColor;
    public Sprite altUp,altDown,engineStartOn,engineStartOff,landingOn,landingOff;

    /// <summary>
    /// areaConst is the extra margin in world units around a target that still counts as a hit.
    /// farConst is the spacing between targets along z and also the distance that maps to half the
    /// radar panel.
    /// </summary>
    public float areaConst = 20,farConst = 1200;

    /// <summary>
    /// positionLimit caps the random vertical spread of targets, and twice it caps the horizontal
    /// spread. startTargetCount targets are queued when a flight starts, and each hit spawns one
    /// more, so that many stay ahead.
    /// </summary>
    public int positionLimit = 200,startTargetCount = 5;
    /// <summary>
    /// This extra z distance is added to every target, pushing the first one beyond the start area.
    /// </summary>
    public float startOffset = 500;

    Vector3 camStartPosition;

    GameObject mainCam;

    /// <summary>
    /// countTarget counts targets spawned this flight and drives their spacing. countRecord counts
    /// targets hit and equals the list index of the current green target.
    /// </summary>
    int countTarget,countRecord;
    /// <summary>
    /// These lifetime totals are loaded from PlayerPrefs in StartGame, and Update adds the current
    /// flight's figures to them when saving.
    /// </summary>
    public int countKm,countTargets;

    /// <summary>
    /// Zero means the altimeter strip has not been sized yet. Update sizes it while this is zero,
    /// and Reset uses the value to park the strip.
    /// </summary>
    float startAltitude;
    Vector2 mask_size;
    public float digits_aspectRatio = 8.4f;
    Vector3 startPlane_size;

    //Var
    GameObject cabin,speedArrow, speedText,altupText,targetsCount,altupArrow;
    float speed;
    /// <summary>
    /// This is the display scale. World figures are multiplied by 10 for the altitude readout and
    /// the km counter, and past this target count new targets start being pulled closer.
    /// </summary>
    public const int KM_K =10;
    /// <summary>
    /// stopAirplaneMotion captures the velocity here and startAirplaneMotion puts it back, so a
    /// freeze for a tutorial or menu resumes at the same speed.
    /// </summary>
    Vector3 lastSpeed;
    GameObject altutudeLamp,fuelLamp,altitudeDigits,fuelLvl;
    GameObject radar,roll_back,radar_points,compass,engine,speedSlider,landinggearoffBtn,visor_left,visor_right;



    /// <summary>
    /// These are nine fuel gauge sprites: index 0 is for under 10 fuel, rising in steps of 10 to
    /// index 8 for 80 and above.
    /// </summary>
    public List<Sprite> fuelLevel = new List<Sprite>();
    /// <summary>
    /// Indices 0 and 1 are the left visor sprites and 2 and 3 the right, swapped in visorClick.
    /// </summary>
    public List<Sprite> visors = new List<Sprite>(); 

    /// <summary>
    /// Heights are in world units, with 50 &lt; 200 &lt; 900 &lt; 1300 &lt; 1500. 900 is the target
    /// spawn height and the altimeter scale, leaving 200 to 1300 shows a warning, and leaving 50 to
    /// 1500 ends the flight.
    /// </summary>
    public float altitude = 900f,highAltitude = 1300f,highAltitudeLimit=1500f,lowAltitude = 200,lowAltitudeLimit = 50 ;



    void Awake()
    {
        // Analytics is initialised before the first event is logged.
        Analytics.Init();
        Analytics.LogEvent("StartGame", null);
        // The camera's position before any flight is the origin for all target positions, and the
        // same parent object is kept as mainCam below.
        camStartPosition = SFun.getParentGameObject(gameObject, 1).transform.position;
        //назначаем переменные 
        //Cabin
        cabin = SFun.getChildGameObject(GetComponent<ScreenController>().gameUI, "cabin");
        // GameObject.Find only returns active objects, so these cabin elements must be active in
        // the scene when Awake runs.
        speedArrow = GameObject.Find("speedometer_arrow");
        speedText = GameObject.Find("speedometer_score_text");
        speedSlider = GameObject.Find("forceSlider");
        altupArrow = GameObject.Find("altup_arrow");
        altupText = GameObject.Find("altup_text");
        targetsCount = GameObject.Find("targets_count");
        altutudeLamp = SFun.getChildGameObject(cabin, "altitude_lamp");
        fuelLamp = GameObject.Find("fuel_lamp");
        altitudeDigits = GameObject.Find("altitude_digits"); //изменение тохности в зависимости от высоты

        radar = GameObject.Find("radar");
        roll_back = GameObject.Find("roll_back");
        radar_points = GameObject.Find("radar_points");
        compass = GameObject.Find("compass");

        engine = GameObject.Find("engineoff");

        fuelLvl = GameObject.Find("fuel_level");

        landinggearoffBtn = GameObject.Find("landinggearoff_btn");
        visor_left = GameObject.Find("visor_left");
        visor_right = GameObject.Find("visor_right");

        go_altitude = GameObject.Find("altitude");
        go_altitude_mask = GameObject.Find("altitude_mask");



        //////////////////    
        fuelLamp.SetActive(false);
        altutudeLamp.SetActive(false);

        // The z length of the start terrain marks where Update ends the take-off phase.
        startPlane_size = SFun.getChildGameObject(GetComponent<ScreenController>().gameScreen,"startPlane").GetComponent<Terrain>().terrainData.size; 
        //Audio
        AudioSource[] sources = audioSources.GetComponents<AudioSource>();
        // This relies on the order of the AudioSource components on audioSources, and fewer than
        // six components would throw here.
        altS = sources[0];
        clickS = sources[1];
        endS = sources[2];
        fuelS = sources[3];
        landingS = sources[4];
        pickUpS = sources[5];

        mainCam = SFun.getParentGameObject(gameObject, 1);
        // checkSound runs last because it needs the audio sources assigned above.
        checkSound();
    }

    void setTrainDisplay(){

    }

    /// <summary>
    /// Spawns one target and its radar dot. Each new target is placed further out and spread wider
    /// the more targets have been spawned.
    /// </summary>
    void addTarget()
    {
        // Example with countTarget becoming 25 and the default fields: p_x caps at 400 and p_y at
        // 200, and distance is 0.2. So z is start z + 25*1200 - 240 + 500, and y is start y + 900
        // plus a random offset in -200..199.
        Vector3 position = camStartPosition;
        //увеличиваем счетчик
        countTarget++;
        //рассчитываем поправочные коэффициенты
        int p_y = countTarget * 20;
        // The random spread grows by 20 per target. p_y reaches its cap of positionLimit at target
        // 10, and p_x reaches its cap of twice that at target 20.
        int p_x = countTarget * 20;
        if(p_x>positionLimit*2){
            p_x = positionLimit*2;
        }
        if(p_y>positionLimit){
            p_y = positionLimit;
        }
        
        // Random.Range with integers excludes the upper bound, so offsets run from -p to p-1.
        int position_y = Random.Range(-p_y, p_y);
        int position_x = Random.Range(-p_x, p_x);
        position.x = position.x+position_x;
        float distanceMultipier = Random.Range(1.0f, 3.0f);      
        //рассчитываем позицию
        float distance;
        //рассчитываем коэффициент сближения траекторий
        if(countTarget>70){
            distance = 0.7f;
        }else if(countTarget>60){
            distance = 0.6f;
        }else if(countTarget>50){
            distance = 0.5f;
        }else if(countTarget>40){
            distance = 0.4f;
        }else if(countTarget>30){
            distance = 0.3f;
        }else if(countTarget>20){
            distance = 0.2f;
        }else if(countTarget>KM_K){
            distance = 0.1f;
        }else{
            distance = 0.0f;
        }

        position.z = position.z+countTarget*farConst-farConst*distance+startOffset;
        // Height is the camera's start height plus the altitude field, so targets hover around the
        // height the altimeter uses as its scale.
        position.y = position.y + altitude + (position_y);


        //Создаём цель 
        GameObject newTarg = Instantiate(newTarget,position,Quaternion.identity);
        newTarg.transform.parent = GetComponent<ScreenController>().gameScreen.transform;
        // SpriteRenderer bounds follow this scale, so the hit box in Update grows with it.
        newTarg.transform.localScale = new Vector3(30,30,30);
        allTargets.Add(newTarg);
        Vector3 pointPosition = new Vector3(0,0,0);
        // Each target gets a dot under radar_points. Update repositions the dot every frame, so
        // the zero position here is only a starting value.
        GameObject newPt = Instantiate(newPoint,pointPosition,Quaternion.identity);
        newPt.transform.parent = radar_points.transform;
        newPt.GetComponent<RectTransform>().anchoredPosition = new Vector2(0,0);
        // Moving the dot to the first sibling draws newer dots beneath older ones.
        newPt.transform.SetSiblingIndex(0);
        allPoints.Add(newPt);

        // Only the very first target of a flight is coloured here. Later targets turn green when
        // the one before them is hit.
        if(countTarget==1){
            allTargets[0].GetComponent<SpriteRenderer>().color = greenColor;
            allPoints[0].GetComponent<Image>().color = greenColor;
        }
    }



    /// <summary>
    /// Applies the stored sound setting to the effect sources and to the sound menu icon.
    /// </summary>
    void checkSound(){
        // Only the values 0 and 1 are handled; any other stored value leaves the mute states and
        // icon unchanged.
        if(PlayerPrefs.GetInt("disablesound")==0){
        altS.mute = false;
        clickS.mute = false;
        endS.mute = false;
        fuelS.mute = false;
        landingS.mute = false;
        pickUpS.mute = false;


        // The icon is picked by system language: indices 0 and 1 otherwise, 2 and 3 for Russian.
        if(Application.systemLanguage.ToString().Equals("Russian")==true){
                        SFun.getChildGameObject(GetComponent<ScreenController>().soundMenu,"sound").GetComponent<Image>().sprite = soundS[2];
                    }else{
                        SFun.getChildGameObject(GetComponent<ScreenController>().soundMenu,"sound").GetComponent<Image>().sprite = soundS[0];
                    }
        }else if(PlayerPrefs.GetInt("disablesound")==1){
        altS.mute = true;
        clickS.mute = true;
        endS.mute = true;
        fuelS.mute = true;
        landingS.mute = true;
        pickUpS.mute = true;
        // The engine loop is muted only on this branch. Unmuting it is left to
        // startAirplaneMotion, which checks the same key.
        airplane.GetComponent<AirplaneAudio>().m_EngineSoundSource.mute = true;
         if(Application.systemLanguage.ToString().Equals("Russian")==true){
                        SFun.getChildGameObject(GetComponent<ScreenController>().soundMenu,"sound").GetComponent<Image>().sprite = soundS[3];
                    }else{
                        SFun.getChildGameObject(GetComponent<ScreenController>().soundMenu,"sound").GetComponent<Image>().sprite = soundS[1];
                    }
        }
    }
    public void EnableSound(){
        // Flips the stored flag, turning any non-zero value into 0, and checkSound then applies it
        // at once.
        if(PlayerPrefs.GetInt("disablesound")==0){
            PlayerPrefs.SetInt("disablesound",1);
            
        }else{
            PlayerPrefs.SetInt("disablesound",0);
            
        }
        checkSound();
    }


    void Update()
    {
        //Назад
        if (Input.GetKeyUp(KeyCode.Escape))
        {
            // Escape goes back to the start screen during play and quits from the start screen.
            if(GetComponent<ScreenController>().startScreen.activeSelf!=true){
                Back();
            }else{
                Application.Quit();
            }
          
        }
       // Speed is read once per frame, so the speedometer and the ground test in
       // landingGearOffClick both use this value.
       speed = airplane.GetComponent<AirplaneController>().ForwardSpeed;
        //перебираем все цели
        if (allTargets.Count > 0)
        {
            // Destroyed targets compare equal to null in Unity and are skipped. Their slots stay,
            // so i keeps matching allPoints and countRecord.
            for (int i = 0; i < allTargets.Count; i++)
            {
                if(allTargets[i]!=null){    
                //поворачиваем цели
                    allTargets[i].transform.rotation = Quaternion.Euler(mainCam.transform.rotation.eulerAngles.x*1,mainCam.transform.rotation.eulerAngles.y*1, 0);
                    // These instrument rotations sit inside the loop, so they only update while at
                    // least one live target exists. They do not depend on i.
                    roll_back.transform.rotation = Quaternion.Euler(0, 0, -mainCam.transform.rotation.eulerAngles.z);
                    radar_points.transform.rotation = Quaternion.Euler(0, 0, mainCam.transform.rotation.eulerAngles.y);
                    compass.transform.rotation = Quaternion.Euler(0, 0, mainCam.transform.rotation.eulerAngles.y);
                    //расчёты радара
                    var pointRec = allPoints[i].GetComponent<RectTransform>();
                    var panelRec = radar.GetComponent<RectTransform>();
                    //расчитываем высоту
                    if(allTargets[i].GetComponent<SpriteRenderer>().color==greenColor){
                        var p_high = mainCam.transform.position.y-allTargets[i].transform.position.y;
                       
                        if(Mathf.Sign(p_high)<0){
                            //Я ниже, показываем стрелку вверх
                            altupArrow.GetComponent<Image>().sprite = altUp;
                            
                        }else{
                            // Я выше, показываем стрелку вниз
                            altupArrow.GetComponent<Image>().sprite = altDown;
                        }
                        // The cast applies before the multiply: a height gap of 12.7 gives 12,
                        // then 120.
                        altupText.GetComponent<Text>().text = ((int)Mathf.Abs(p_high)*KM_K).ToString();
                    }
                   
                    //рассчитываем позицию на радаре
                    float p_1y = (mainCam.transform.position.z - allTargets[i].transform.position.z) / farConst * panelRec.rect.height/2;
                    float p_1x = (mainCam.transform.position.x - allTargets[i].transform.position.x) / farConst * panelRec.rect.width/2;
                    // Проверяем, чтобы не выходил за границы
                    p_1x = Mathf.Clamp(p_1x, -panelRec.rect.width/3,panelRec.rect.width/3);
                    p_1y = Mathf.Clamp(p_1y,-panelRec.rect.height/3, panelRec.rect.height/3);
                    // The offset is turned into a fraction of the half-panel and flipped so
                    // targets ahead appear upward: -75 becomes 0.5, and the dot is anchored at
                    // 0.5*150 = 75.
                    Vector2 dr = new Vector2(-p_1x/panelRec.rect.width * 2, - p_1y/panelRec.rect.height*2);
                    // This limits the dot to the unit circle before it is scaled back to panel
                    // units.
                    dr = dr.magnitude > 1 ? dr.normalized : dr;
                    pointRec.anchoredPosition = new Vector2(dr.x * panelRec.rect.width/2 , dr.y* panelRec.rect.height/2);
                    //------ОТМИЧАЕТ ЦЕЛЬ 
                        Vector2 size = allTargets[i].GetComponent<SpriteRenderer>().bounds.size;
                    // A hit needs the camera to have just passed the target on z, by less than
                    // areaConst. It must also be inside the sprite's bounds widened by areaConst
                    // on x and y.
                    if((mainCam.transform.position.z > allTargets[i].transform.position.z)){
                        if(mainCam.transform.position.z<allTargets[i].transform.position.z+areaConst){
                            if(mainCam.transform.position.x > allTargets[i].transform.position.x-size.x/2-areaConst){
                                if(mainCam.transform.position.x < allTargets[i].transform.position.x+size.x/2+areaConst){
                                    if(mainCam.transform.position.y > allTargets[i].transform.position.y-size.y/2-areaConst){
                                        if(mainCam.transform.position.y < allTargets[i].transform.position.y+size.y/2+areaConst){
                                            // The green target sits at index countRecord, so
                                            // touching a later index only logs and scores nothing.
                                            if(i>countRecord){
                                                //FAIL
                                                Debug.Log("fail");
                                            }else{
                                                Debug.Log("target");
                                                //SUCCESS
                                                allFuel+=10;
                                                countRecord++;

                                                // The lifetime total is saved on every hit: the
                                                // total loaded in StartGame plus this flight's hits.
                                                int newCountTarget = countTargets+countRecord;
                                                PlayerPrefs.SetInt("alltarget",newCountTarget);

                                                // The pickup sound is not restarted if it is still
                                                // playing from an earlier hit.
                                                if(!pickUpS.isPlaying){
                                                    pickUpS.Play();
                                                }

                                                targetsCount.GetComponent<Text>().text = countRecord.ToString();
                                                SFun.getChildGameObject(GetComponent<ScreenController>().soundMenu,"record_targets_current").GetComponent<Text>().text = countRecord.ToString();
                                                // Destroy takes effect at the end of the frame,
                                                // after which the slot reads as null and later loops
                                                // skip it.
                                                Destroy(allTargets[i]);
                                                Destroy(allPoints[i]); 
                                                // The green marker passes to the next target in
                                                // line, and a new target is spawned at the far end,
                                                // keeping the queue length.
                                                allTargets[i+1].GetComponent<SpriteRenderer>().color = greenColor;
                                                allPoints[i+1].GetComponent<Image>().color = greenColor;  
                                                addTarget();        
                                            }           
                                            
                                        }
                                    }
                                }
                            }
                            
                        }
                        
                    }
                }
            }
        }
       
        //////VIrtual altitude
        if(startAltitude==0){
        // This runs while startAltitude is still zero. The digit strip is made digits_aspectRatio
        // times as tall as the mask, and startAltitude is set just under half that height.
        mask_size = SFun.getSizeGameObjectChild(go_altitude,go_altitude_mask);
        mask_size.y = mask_size.y*digits_aspectRatio;
        altitudeDigits.GetComponent<RectTransform>().sizeDelta = new Vector2(mask_size.x,mask_size.y);
        startAltitude = mask_size.y/2 - mask_size.y*0.045f; 
        }
        // Maps camera height onto the strip. With a mask 100 high the strip is 840 and
        // startAltitude is 382.2; at height 900, realPosition = 382.2 - 420 = -37.8, so the strip
        // sits at +37.8. The clamp stops it at either end.
        float realPosition = Mathf.Clamp(startAltitude-mask_size.y/2*mainCam.transform.position.y/altitude,-startAltitude,startAltitude);
        ///
        altitudeDigits.GetComponent<RectTransform>().anchoredPosition = new Vector2(0,-realPosition);
        //Отключаем загрузку если самолёт отлетел
        if(startGame == true){
            // Take-off ends once the camera passes the start terrain's length, and the altitude
            // warnings below only run after that.
            if(mainCam.transform.position.z>startPlane_size.z){    
                startGame = false;
            }
        }

        //Скорости
        if(startGame==false && GetComponent<ScreenController>().endGame.activeSelf!=true){

            // Warnings use the inner band of lowAltitude and highAltitude and do not end the
            // flight. The outer limits are checked further down.
            if(mainCam.transform.position.y<lowAltitude){
                //Показываем низкую высоту
                altutudeLamp.SetActive(true);
                if(altS.isPlaying!=true){
                    altS.Play();
                }
                //Показываем туториал
                if(PlayerPrefs.GetInt("tutor9")==0&&GetComponent<ScreenController>().tutorialMenu.activeSelf==false){
                    stopAirplaneMotion();
                    GetComponent<TutorialController>().showTutor(9,TutorialController.tutorText[8],"cabin","altitude"); 
                    GetComponent<ScreenController>().tutorialMenu.GetComponent<Button>().enabled = true;
                }    
            }else if(mainCam.transform.position.y>highAltitude){
                //Показываем высокую высоту
                altutudeLamp.SetActive(true);                
                if(altS.isPlaying!=true){
                    altS.Play();
                }
                //Показываем туториал
                if(PlayerPrefs.GetInt("tutor8")==0 && GetComponent<ScreenController>().tutorialMenu.activeSelf==false){
                    stopAirplaneMotion();
                    GetComponent<TutorialController>().showTutor(8,TutorialController.tutorText[7],"cabin","altitude"); 
                    GetComponent<ScreenController>().tutorialMenu.GetComponent<Button>().enabled = true;
                }
            }else{
                // The lamp and warning sound are switched off only while the cabin child named
                // altitude_l is active.
                if(SFun.getChildGameObject(cabin, "altitude_l").activeSelf){
                    altutudeLamp.SetActive(false);
                    //Отключение звука предупреждения
                    if(altS.isPlaying){
                        altS.Stop();
                    }
                }
                
            }      
        }
        //Проигрываем игру если высота выше или ниже допустимой
        if(GetComponent<ScreenController>().startScreen.activeSelf==false && endGame==false){
            // Crossing the outer limits ends the flight without a continue option, since looseGame
            // gets its default argument.
            if(mainCam.transform.position.y<lowAltitudeLimit || mainCam.transform.position.y>highAltitudeLimit){
                 looseGame();
            }
        }

        //////////////////////
        //ТОПЛИВО

        if(GetComponent<ScreenController>().startScreen.activeSelf==false && endGame==false && engineOff==false){
            if(allFuel>0){
               
                 // After ContinueGame refills fuel and clears endGame, this is where the end menu
                 // is closed and the plane released again.
                 if(GetComponent<ScreenController>().endGame.activeSelf==true){
                    GetComponent<ScreenController>().CloseEndMenu();
                    startAirplaneMotion();
                }

                // The gauge shows one of nine steps of 10 units. For example, 35 fuel fails every
                // check up to 3*10 and matches < 40, giving fuelLevel[3].
                float fuelStep = 10;
                if(allFuel<1*fuelStep){
                    fuelLvl.GetComponent<Image>().sprite = fuelLevel[0];

                    // The lamp check makes the tutorial and warning sound fire once on entering
                    // the lowest step, not every frame.
                    if(allFuel<1*fuelStep && !fuelLamp.activeSelf){
                        fuelLamp.SetActive(true);
                        if(PlayerPrefs.GetInt("tutor7")==0){
                            stopAirplaneMotion();
                            GetComponent<TutorialController>().showTutor(7,TutorialController.tutorText[6],"cabin","fuel"); 
                            GetComponent<ScreenController>().tutorialMenu.GetComponent<Button>().enabled = true;
                        }
                        if(fuelS.isPlaying!=true){
                            fuelS.Play();
                        }
                    }



                }else if(allFuel<2*fuelStep){
                    fuelLvl.GetComponent<Image>().sprite = fuelLevel[1];
                    fuelLamp.SetActive(false);
                    if(fuelS.isPlaying==true){
                        fuelS.Stop();
                    }
                }else if(allFuel<3*fuelStep){
                    fuelLvl.GetComponent<Image>().sprite = fuelLevel[2];
                     fuelLamp.SetActive(false);
                    if(fuelS.isPlaying==true){
                        fuelS.Stop();
                    }
                }else if(allFuel<4*fuelStep){
                    fuelLvl.GetComponent<Image>().sprite = fuelLevel[3];
                    fuelLamp.SetActive(false);
                    if(fuelS.isPlaying==true){
                        fuelS.Stop();
                    }
                }else if(allFuel<5*fuelStep){
                    fuelLvl.GetComponent<Image>().sprite = fuelLevel[4];
                     fuelLamp.SetActive(false);
                    if(fuelS.isPlaying==true){
                        fuelS.Stop();
                    }
                }else if(allFuel<6*fuelStep){
                    fuelLvl.GetComponent<Image>().sprite = fuelLevel[5];
                    fuelLamp.SetActive(false);
                    if(fuelS.isPlaying==true){
                        fuelS.Stop();
                    }
                }else if(allFuel<7*fuelStep){
                    fuelLvl.GetComponent<Image>().sprite = fuelLevel[6];
                    fuelLamp.SetActive(false);
                    if(fuelS.isPlaying==true){
                        fuelS.Stop();
                    }
                }else if(allFuel<8*fuelStep){
                    fuelLvl.GetComponent<Image>().sprite = fuelLevel[7];
                    fuelLamp.SetActive(false);
                    if(fuelS.isPlaying==true){
                        fuelS.Stop();
                    }
                }else{
                    fuelLvl.GetComponent<Image>().sprite = fuelLevel[8];
                    fuelLamp.SetActive(false);
                    if(fuelS.isPlaying==true){
                        fuelS.Stop();
                    }
                }

                // Fuel burns at one unit per second while the engine runs and the plane isn't
                // frozen by a tutorial step or menu. The starting 90 lasts 90 seconds of flight,
                // and each target hit adds 10. The floor at 0 makes the next frame end the game.
                if(airplane.GetComponent<Rigidbody>().constraints != RigidbodyConstraints.FreezeAll){
                    allFuel-=Time.deltaTime;
                }
                if(allFuel< 0){
                    allFuel = 0;
                }

            }else{
                // Running out of fuel ends the flight with the continue button offered.
                looseGame(true);
            }
        }else if(GetComponent<ScreenController>().startScreen.activeSelf==true){  
            // On the start screen the warning loops are stopped so they do not carry over from the
            // last flight.
            if(altS.isPlaying==true){
                altS.Stop();
            }
            if(fuelS.isPlaying==true){
                fuelS.Stop();
            }
        }
        //////////////////////

        //сохранение прогресса по километрам

        int currentKm = (int)mainCam.transform.position.z/1000;
        // countkm keeps the best single-flight distance and allkm the lifetime total. Both are
        // written only when they grow.
        if(currentKm>PlayerPrefs.GetInt("countkm")){
            PlayerPrefs.SetInt("countkm",currentKm);
        }
        int newkmCount = countKm+currentKm;
        if(newkmCount>PlayerPrefs.GetInt("allkm")){
            PlayerPrefs.SetInt("allkm",newkmCount);
        }


        // The unit label follows the system language, like the sound icons.
        string  kmUnit; 
        if(Application.systemLanguage.ToString().Equals("Russian")==true){
            kmUnit =" км";
        }else{
         kmUnit = " km";
        }

        SFun.getChildGameObject(GetComponent<ScreenController>().soundMenu,"record_km_current").GetComponent<Text>().text = (currentKm*KM_K).ToString()+kmUnit;

        //Генерация облаков 
        cloudGen.GetComponent<CloudGenerator>().generateClouds(false,mainCam.transform.position);



       
        //Дополнительные функции
        if(airplane.GetComponent<Rigidbody>().constraints.ToString().Equals("FreezeAll")==false){
           
            // The needle and speed text only update while the rigidbody is not fully constrained,
            // so the instruments freeze with the plane.
            rotateArrows();
        }


    /////////TUTORIAL
        if(PlayerPrefs.GetInt("tutor1")!=0 && PlayerPrefs.GetInt("tutor2")==0){
           // Tutorial 2 closes once the joystick is pushed past 0.2 on either axis, and only after
           // tutorial 1 is done.
           if(Mathf.Abs(GameObject.Find("backImg").GetComponent<VirtualJoystick>().Horizontal())>0.2 
           || Mathf.Abs(GameObject.Find("backImg").GetComponent<VirtualJoystick>().Vertical())>0.2 && PlayerPrefs.GetInt("tutor2")==0){
                   GetComponent<TutorialController>().closeTutor();  
                                     
           }
        }
        // Tutorial 3 closes when the throttle slider, which Reset sets to -1, is moved above -0.5.
        if(PlayerPrefs.GetInt("tutor2")!=0 && PlayerPrefs.GetInt("tutor3")==0 && (GameObject.Find("forceSlider").GetComponent<Slider>().value > -0.5f) &&PlayerPrefs.GetInt("tutor3")==0){
            GetComponent<TutorialController>().closeTutor();     
        }
        // Tutorial 4 stops the plane once it is 500 out and over 100 high, and it disables the
        // tutorial button. Only the gear button, which restarts the plane and closes the tutorial,
        // moves on; the start terrain and road stay hidden until Reset.
        if(PlayerPrefs.GetInt("tutor4")==0){
            if(mainCam.transform.position.y>100){
                if(mainCam.transform.position.z>500 && GetComponent<ScreenController>().tutorialMenu.activeSelf==false){  
                    stopAirplaneMotion();	
                    GetComponent<TutorialController>().showTutor(4,TutorialController.tutorText[3],"cabin","landinggearoff"); 
                    GetComponent<ScreenController>().tutorialMenu.GetComponent<Button>().enabled = false;
                    SFun.getChildGameObject(GetComponent<ScreenController>().gameScreen,"startPlane").SetActive(false);
                    SFun.getChildGameObject(GetComponent<ScreenController>().gameScreen,"road").SetActive(false);
                }
            }
        }
        // Tutorial 5 fires at 1000 units and highlights six cabin instruments with the same text,
        // one showTutor call per element.
        if(PlayerPrefs.GetInt("tutor4")!=0 && PlayerPrefs.GetInt("tutor5") == 0){
            if(mainCam.transform.position.y>100){
                if(mainCam.transform.position.z>1000 && GetComponent<ScreenController>().tutorialMenu.activeSelf==false){
                    stopAirplaneMotion();	
                    GetComponent<TutorialController>().showTutor(5,TutorialController.tutorText[4],"cabin","speedometer"); 
                    GetComponent<TutorialController>().showTutor(5,TutorialController.tutorText[4],"cabin","radar"); 
                    GetComponent<TutorialController>().showTutor(5,TutorialController.tutorText[4],"cabin","fuel"); 
                    GetComponent<TutorialController>().showTutor(5,TutorialController.tutorText[4],"cabin","roll"); 
                    GetComponent<TutorialController>().showTutor(5,TutorialController.tutorText[4],"cabin","altitude");
                    GetComponent<TutorialController>().showTutor(5,TutorialController.tutorText[4],"cabin","compass_back"); 
                    GetComponent<ScreenController>().tutorialMenu.GetComponent<Button>().enabled = true;
                }
            }
        }
        // Tutorial 6 fires at 1500 units with no height check and highlights the remaining
        // controls.
        if(PlayerPrefs.GetInt("tutor5")!=0 && PlayerPrefs.GetInt("tutor6") == 0){
            if(mainCam.transform.position.z>1500 && GetComponent<ScreenController>().tutorialMenu.activeSelf==false){
                stopAirplaneMotion();	
                GetComponent<TutorialController>().showTutor(6,TutorialController.tutorText[5],"cabin","landinggearoff"); 
                GetComponent<TutorialController>().showTutor(6,TutorialController.tutorText[5],"root2","menu"); 
                GetComponent<TutorialController>().showTutor(6,TutorialController.tutorText[5],"cabin","visor_left"); 
                GetComponent<TutorialController>().showTutor(6,TutorialController.tutorText[5],"cabin","visor_right"); 
                GetComponent<TutorialController>().showTutor(6,TutorialController.tutorText[5],"cabin","cabin_top"); 
                GetComponent<ScreenController>().tutorialMenu.GetComponent<Button>().enabled = true;
            }
        }
    }
    ///////////

    void looseGame(bool ad = false){

        // The end menu's state guards this, so calls in later frames do nothing until the menu is
        // closed.
        if(!GetComponent<ScreenController>().endGame.activeSelf){
            GetComponent<ScreenController>().ShowEndMenu();
            stopAirplaneMotion();	
            // The best hit count is saved only when beaten, and the new-record badge follows that
            // result.
            if(countRecord>PlayerPrefs.GetInt("counttarget")){
                //Новый рекорд
                PlayerPrefs.SetInt("counttarget",countRecord);
                SFun.getChildGameObject(GetComponent<ScreenController>().endGame,"newrecord").SetActive(true);
            }else{
                SFun.getChildGameObject(GetComponent<ScreenController>().endGame,"newrecord").SetActive(false);
            }
            SFun.getChildGameObject(GetComponent<ScreenController>().endGame,"share_best").GetComponent<Text>().text = PlayerPrefs.GetInt("counttarget").ToString();
            SFun.getChildGameObject(GetComponent<ScreenController>().endGame,"share_result").GetComponent<Text>().text = countRecord.ToString();
            // The continue button shows only when ad is true, which Update passes only when fuel
            // runs out.
            SFun.getChildGameObject(GetComponent<ScreenController>().endGame,"continue").SetActive(ad);
            
            //Отключение звука 
             if(altS.isPlaying==true){
                altS.Stop();
            }
            if(fuelS.isPlaying==true){
                fuelS.Stop();
            }
            endGame = true;
            // Tutorial 10 or 11 points at the continue or share button one second after the menu
            // opens, until its key is set.
            if(ad && PlayerPrefs.GetInt("tutor10")==0){
                StartCoroutine(showTutor(10,"continue",1));
            }else if(!ad && PlayerPrefs.GetInt("tutor11")==0){
                StartCoroutine(showTutor(11,"share",1));
            }

            Debug.Log("endgame");
        }


    }

    public void stopAirplaneMotion(){
        //Останавливаем самолёт
        lastSpeed = airplane.GetComponent<AirplaneController>().m_Rigidbody.velocity;
        airplane.GetComponent<Rigidbody>().constraints = RigidbodyConstraints.FreezeAll;
        airplane.GetComponent<AirplaneAudio>().m_EngineSoundSource.mute = true;
    }

    public void startAirplaneMotion(){
         //Запускаем самолёт
        Debug.Log("startAirplaneMotion");
        airplane.GetComponent<Rigidbody>().constraints = RigidbodyConstraints.None;
        // The engine sound is unmuted only when sound is enabled in settings.
        if(PlayerPrefs.GetInt("disablesound")==0){
            airplane.GetComponent<AirplaneAudio>().m_EngineSoundSource.mute = false;
        }
        // Restores the velocity saved by the last stopAirplaneMotion call.
        airplane.GetComponent<AirplaneController>().m_Rigidbody.velocity = lastSpeed;

    }
    
    public void engineOffClick(){
        // Toggles engineOff, which Update uses to start and stop fuel burn. The first start also
        // closes tutorial 1.
        if(engineOff){
            engineOff = false;
            if(PlayerPrefs.GetInt("tutor1")==0){
                GetComponent<TutorialController>().closeTutor();  
            }
            GameObject.Find("engineoff").GetComponent<Image>().sprite = engineStartOn;
        }else{
            engineOff = true;
            GameObject.Find("engineoff").GetComponent<Image>().sprite = engineStartOff;

        }
    }
     public void landingGearOffClick(){
         // speed is the forward speed read in the last Update.
         float minHeight = lowAltitude;
          float minSpeed = 30;
         if(landingGearOff){
            landingGearOff = false;
            landinggearoffBtn.GetComponent<Image>().sprite = landingOn;
            // Changing the gear below lowAltitude and under 30 speed (300 on the speedometer) treats
            // the plane as on the ground. Lowering the gear re-positions and releases the plane;
            // raising it freezes the plane and drops it by one unit.
            if(mainCam.transform.position.y<minHeight && speed < minSpeed){
                airplane.GetComponent<ResetPosition>().DelayedReset(0);
                startAirplaneMotion();
                Vector3 pos_a =  airplane.transform.position;
                pos_a.y++;
                airplane.transform.position = pos_a;
            }
            if(landingS.isPlaying!=true){
                landingS.Play();
            }
         }else {
             landingGearOff = true;
             landinggearoffBtn.GetComponent<Image>().sprite = landingOff;
             if(mainCam.transform.position.y<minHeight && speed < minSpeed){
                 stopAirplaneMotion();
                Vector3 pos_a =  airplane.transform.position;
                pos_a.y--;
                airplane.transform.position = pos_a;
             }else if(PlayerPrefs.GetInt("tutor4")==0){
                 startAirplaneMotion();
                 GetComponent<TutorialController>().closeTutor();  
             }
             if(landingS.isPlaying!=true){
                landingS.Play();
              } 
         }
    }
    public void visorClick(string pos){
        // Any value other than left toggles the right visor. The current state is read from
        // whether the sprite's name contains open.
        if(pos.Equals("left")){
            Image img = visor_left.GetComponent<Image>();
            if(img.sprite.name.Contains("open")){
                img.sprite = visors[0];
            }else{
                img.sprite = visors[1];
            }
        }else{
            Image img = visor_right.GetComponent<Image>();
            if(img.sprite.name.Contains("open")){
                img.sprite = visors[2];
            }else{
                img.sprite = visors[3];
            }
        }
    }
    private void rotateArrows(){
          //Поворачиваем стрелки
        if (speedArrow != null){
            // The needle turns 2.2 degrees clockwise per unit of speed.
            speedArrow.transform.rotation = Quaternion.Euler(0, 0, -speed*2.2f);
        }
        // The cast applies before the multiply: speed 27.8 gives 27, shown as 270.
        speedText.GetComponent<Text>().text = ((int)speed*10f).ToString();
    }

    public void StartGame()
    {
        //Закрываем туториал
        GetComponent<TutorialController>().endTutor = false;
        GetComponent<TutorialController>().closeTutor();
        //Запускаем самолёт
        startAirplaneMotion();
        //----
        countKm = PlayerPrefs.GetInt("allkm");
        countTargets = PlayerPrefs.GetInt("alltarget");
        //Генерация облаков 
        cloudGen.GetComponent<CloudGenerator>().generateClouds(true,mainCam.transform.position);   
        for(int i = 0;i<startTargetCount;i++){
            addTarget();
        }
        //Показываем первый туториал
        if(PlayerPrefs.GetInt("tutor1")==0){
            // Tutorial 1 points at the engine button with the tutorial button disabled, so
            // starting the engine is what closes it.
            GetComponent<TutorialController>().showTutor(1,TutorialController.tutorText[0],"cabin","engineoff");
            GetComponent<ScreenController>().tutorialMenu.GetComponent<Button>().enabled = false;
        }
    }

    IEnumerator showTutor(int tutor,string name, float time){
		// WaitForSeconds counts scaled game time. tutorText is zero-based, so step n uses entry
		// n-1.
		yield return new WaitForSeconds(time);
		GetComponent<TutorialController>().showTutor(tutor,TutorialController.tutorText[tutor-1],"root",name);
		GetComponent<ScreenController>().tutorialMenu.GetComponent<Button>().enabled = true; 
	}

    public void ContinueGame()
    {
        // After the interstitial this refuels and clears endGame. On the next frame, the fuel
        // branch of Update closes the end menu and releases the plane, provided the engine is on.
        DordevelLocator.getPlugin().ShowInterstitial();
        allFuel = 90;
        endGame = false;
    }

    public void Back()
    {
        // The flight is cleared first, then the screens switch and an interstitial is shown.
        Reset();
        GetComponent<ScreenController>().ShowStartScreen();
        GetComponent<ScreenController>().CloseSoundMenu();
        DordevelLocator.getPlugin().ShowInterstitial();
    }

    void Reset()
    {
            //Удаляем предметы
            if(allTargets.Count>0){
                // Destroyed entries are null and skipped. Both lists are cleared afterwards, so
                // addTarget's indexing starts from 0 again.
                for (int i = 0; i < allTargets.Count; i++)
                {   
                    if(allTargets[i]!=null){ 
                    Destroy(allTargets[i]);
                    }
                }
            }
            allTargets.Clear();
            if(allPoints.Count>0){
                for (int i = 0; i < allPoints.Count; i++)
                {   
                    if(allPoints[i]!=null){ 
                    Destroy(allPoints[i]);
                    }
                }
            }
            allPoints.Clear();
            //останавливаем звуки
            if(altS.isPlaying==true){
                altS.Stop();
            }
            if(endS.isPlaying==true){
                endS.Stop();
            }
            if(fuelS.isPlaying==true){
                fuelS.Stop();
            }
            if(landingS.isPlaying==true){
                landingS.Stop();
            }
            // The needle is redrawn from the last read speed, and the speed text is then
            // overwritten with 0 below.
            rotateArrows();

            GetComponent<TutorialController>().endTutor = false;
            GetComponent<TutorialController>().closeTutor();    

            //Возвращаем самолёт назад 
            airplane.GetComponent<ResetPosition>().ResetPos();
            terrainGen.GetComponent<TerrainGenerator>().destroyAll();
            cloudGen.GetComponent<CloudGenerator>().deleteAllClouds();
            
            countTarget = 0;
            countRecord = 0;
            targetsCount.GetComponent<Text>().text = "0";
            speedText.GetComponent<Text>().text = "0";
            // -1 puts the throttle slider back below the -0.5 mark that closes tutorial 3.
            speedSlider.GetComponent<Slider>().value = -1;
            allFuel = 90;
            altutudeLamp.SetActive(false);
            fuelLamp.SetActive(false);
            airplane.GetComponent<AirplaneAudio>().engineSound = 0;
            GetComponent<ScreenController>().endGame.SetActive(false);

            SFun.getChildGameObject(GetComponent<ScreenController>().gameScreen,"startPlane").SetActive(true);
            SFun.getChildGameObject(GetComponent<ScreenController>().gameScreen,"road").SetActive(true);

            // The static flags return to their pre-flight values: take-off phase on, engine off
            // and gear flag cleared.
            startGame = true;
            endGame = false;
            engineOff = true;
            landingGearOff = false;
            lastSpeed = Vector3.zero; 
            //Возврат высотомера 
            altitudeDigits.GetComponent<RectTransform>().anchoredPosition = new Vector2(0,startAltitude);
            fuelLvl.GetComponent<Image>().sprite = fuelLevel[8];
            engine.GetComponent<Image>().sprite = engineStartOff;
            landinggearoffBtn.GetComponent<Image>().sprite = landingOn;
            // Freezing comes last so the plane stays put on the start screen until StartGame
            // releases it.
            stopAirplaneMotion();
    }
}
