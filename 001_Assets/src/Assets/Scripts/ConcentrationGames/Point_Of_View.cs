using System;
using System.Collections.Generic;
using System.Linq;

using System.Xml.XPath;

using UnityEngine;

// ======================================================================================
// - Class: Point_Of_View
// Provides the game logic for the Point_Of_View game.
// The classlogic consist of two parts including creation and initialization of
// and interaction handling between the different game components 
// that are already in the scene (for example game objects). 
// All game objects are part of the prefab.
//
public class Point_Of_View : GameLogicBase 
{
    /// <summary>
    /// Sizes m_Obstacles and m_GridField, so the "objects" gameplay parameter must not exceed it.
    /// The grid scan in RandomObjectPosition uses the literal 6, so the two must change together.
    /// </summary>
    private const int MAX_OBJECTS = 6;
    /// <summary>
    /// The -2 offset in RandomObjectPosition assumes 4, so cells map to -2, -1, 0 and 1 times the
    /// cell distance.
    /// </summary>
    private const int GRIDSIZE = 4;
    private const float SCALING_FACTOR = 10f;
    private const float PANORAMA_DISTANCE = 15f;
    private const float CAMERA_EDGE_MOVING_DISTANCE = 0.7f;
//===============================================================================

    public Transform[] m_Objects;
    public Texture[] m_ColorTex;
    public Transform m_Field;
    public Camera m_PanoramaCam;

    private Transform m_PanoramaCamTransform;
    private Transform m_BirdCamTransform;

    // the distance the pcam goes along x and z dimension
    private float m_fTranslatePanoramaCam;

    private List<int> m_ObjectList;
    private List<int> m_ColorList;

    private Obstacle[] m_Obstacles;
    public Transform m_Obstacle;
    public Transform m_DummyObstacle;
    private int m_iLayer;

    private int m_iCorrectAnswer;
    private int m_iObjectCnt;

    // The array of all the answer-buttons
    public Transform[] m_Buttons;
    private GridField[] m_GridField;

    public Transform m_AncorLeft;
    public Transform m_AncorRight;
    public Transform m_Root;

    public AnimFading m_FadingInScript_Buttons;
    public AnimFading m_FadingOutScript_Buttons;
    public AnimScaling m_ScalingInScript_Buttons;
    public AnimScaling m_ScalingOutScript_Buttons;
    public AnimScaling m_ScalingOutScript_Obstacle;

    private class GridField
    {
      public int m_iX;
      public int m_iY;
      public bool m_bFilled;

      public GridField( int iX, int iY )
      {
        m_iX = iX;
        m_iY = iY;
      }
    }


    // ======================================================================================
    // - Class Obstacle
    // This class is used to attach a texture to an obstacle object and to its reflection.
    //
    private class Obstacle
    {
      public Transform m_RootObject;
      public Transform m_ObstacleObj;
      public Transform m_ReflectionObj;
      public Texture m_Tex;

      public Obstacle( Transform Object, Texture Tex )
      {
        m_RootObject = Object;

        m_ObstacleObj = m_RootObject.Find( "Landmark" );
        m_ReflectionObj = m_RootObject.Find( "Landmark_Refl" );

        m_Tex = Tex;
      }

      public void SetTex()
      {
        m_ObstacleObj.renderer.enabled = true;
        m_ReflectionObj.renderer.enabled = true;
        m_ObstacleObj.renderer.material.SetTexture( "_MainTex", m_Tex );
        m_ReflectionObj.renderer.material.SetTexture( "_MainTex", m_Tex );
      }

      public void SetObj( Transform t )
      {
      }
    }
    
    // ======================================================================================
    // - Update
    //
    private void Update()
    {
    }

    // ======================================================================================
    // - Pause
    //
    public override void Pause()
    {
    }
    
    // ======================================================================================
    // - Resume
    //
    public override void Resume()
    {
    }


    // ======================================================================================
    // - PrepareGame
    //
    public override void PrepareGame()
    {      
      m_Obstacles = new Obstacle[MAX_OBJECTS];
      m_GridField = new GridField[MAX_OBJECTS];
      m_ObjectList = new List<int>();
      m_ColorList = new List<int>();

      m_PanoramaCamTransform = (Transform)m_PanoramaCam.GetComponent( "Transform" );

      // radius from the middle you can go
      m_fTranslatePanoramaCam = m_Field.position.z - m_PanoramaCamTransform.position.z;

      // Initialize obstacle layer to negate tracer casting
      m_iLayer = m_DummyObstacle.gameObject.layer;
    }


    // ======================================================================================
    // - StartGame
    //
    public override void StartGame()
    {
      NextChallenge();
    }


    // ======================================================================================
    // - NextChallenge
    //
    public override void NextChallenge()
    {
      int iMaxDirections = -1;

      // Must run before FillColors and FillObjects, because CleanUp replaces both lists with new
      // empty ones.
      CleanUp();

      m_iCorrectAnswer = -1;

      FillColors();
      FillObjects();

      // Values above MAX_OBJECTS overrun m_Obstacles in CreateObstacle. Values above the prefab or
      // texture count only cause repeats.
      m_iObjectCnt = Convert.ToInt32( HelperFunctions.GetGameplayParam( m_strGameIdent, m_iDifficulty, "objects" ));
      // Only 2, 4 and 8 are handled. Any other value leaves the answer at -1 and the camera where
      // it was.
      iMaxDirections = Convert.ToInt32( HelperFunctions.GetGameplayParam( m_strGameIdent, m_iDifficulty, "angles" ));


      for( int i = 0; i < m_iObjectCnt; i++ )
        CreateObstacle( i );

      // Must follow the CreateObstacle loop, since it moves the root objects stored in
      // m_Obstacles.
      RandomObjectPosition( m_iObjectCnt );

      // First createQuestion is done before moving the panorama cam, because 
      // it returns the value where the cam shouldn't be
      m_iCorrectAnswer = CreateQuestion( iMaxDirections );

      // The answer index doubles as the button index and the MovePanoramaCam case, so the three
      // numberings must stay aligned.
      MovePanoramaCam( m_iCorrectAnswer );
    }

    // ======================================================================================
    // - FillColors
    // Fills the colors with index numbers depending on the colorTex.length property
    //
    private void FillColors()
    {
      for( int i = 0; i < m_ColorTex.Length; i++ )
        m_ColorList.Add( i );
    }


    // ======================================================================================
    // - FillObjects
    //
    private void FillObjects()
    {
      for( int i = 0; i < m_Objects.Length; i++ )
        m_ObjectList.Add( i );
    }


    // ======================================================================================
    // - CleanUp
    // Cleans up the level, before the next challenge will be loaded
    //
    private void CleanUp()
    {
      int i;

      for (i = 0; i < m_Obstacles.Length; i++)
        if (m_Obstacles[i] != null)
          Destroy(m_Obstacles[i].m_RootObject.gameObject);

      ButtonScript buttonScript = (ButtonScript)m_Buttons[0].GetComponent("ButtonScript");
      // Clean up buttons
      for( i = 0; i < m_Buttons.Length; i++ )
      {
        buttonScript = (ButtonScript)m_Buttons[i].GetComponent( "ButtonScript" );
        // Stop all animations and make invisible
        buttonScript.SetVisible( false, false );
        buttonScript.SetNormalTex();
      }


      m_ObjectList.Clear();
      m_ColorList.Clear();
      // Fresh arrays drop the previous references, so the next CleanUp only destroys this round's
      // obstacles. Unused slots stay null, which is why CleanUp and CleanupChallenge check for
      // null.
      m_Obstacles = new Obstacle[MAX_OBJECTS];
      m_GridField = new GridField[MAX_OBJECTS];
      m_ObjectList = new List<int>();
      m_ColorList = new List<int>();
    }


    // ======================================================================================
    // - CreateQuestion
    // Shows the answer buttons for the given number of directions and returns the correct answer.
    //
    private int CreateQuestion( int iMaxDirections )
    {
      // Returns a button index from 0 to 7, or -1 for an unsupported direction count. The
      // 8-direction case shows every button, so m_Buttons needs at least 8 entries.
      int iX = -1;
      int iCorrectAnswer = -1;
      ButtonScript buttonScript = (ButtonScript)m_Buttons[0].GetComponent( "ButtonScript" );
    
      // First case: only two directions on one axis are possible
      if( iMaxDirections == 2 )
      {
        // randomize the answers position
        iX = HelperFunctions.GetRandomNumber( 0, 100 );
        
        // two axis (axis defined in relation to the camera)

        //      0 
        //
        //  6       2 

        //      4
        
        // 1. Axis 0-4
        if( iX < 51 )
        {
          iX = HelperFunctions.GetRandomNumber( 0, 100 );
          
          if( iX < 51 )
            iCorrectAnswer = 0;
          else
            iCorrectAnswer = 4;
          
          buttonScript = (ButtonScript)m_Buttons[0].GetComponent( "ButtonScript" );
          buttonScript.SetVisible( true, true );
          m_Buttons[0].BroadcastMessage("StartAnimation");

          buttonScript = (ButtonScript)m_Buttons[4].GetComponent( "ButtonScript" );
          buttonScript.SetVisible( true, true );
          m_Buttons[4].BroadcastMessage("StartAnimation");

          // Add to the animation process
	  m_ScalingInScript_Buttons.AddAnimObj(m_Buttons[0], true);
          m_FadingInScript_Buttons.AddAnimObj(m_Buttons[0], true);
	  m_ScalingInScript_Buttons.AddAnimObj(m_Buttons[4], true);
	  m_FadingInScript_Buttons.AddAnimObj(m_Buttons[4], true);

        }

        // 2. Axis 2-6
        else
        {
          iX = HelperFunctions.GetRandomNumber( 0, 100 );

          if( iX < 51 )
            iCorrectAnswer = 2;
          else
            iCorrectAnswer = 6;

          buttonScript = (ButtonScript)m_Buttons[2].GetComponent( "ButtonScript" );
          buttonScript.SetVisible( true, true );
          m_Buttons[2].BroadcastMessage("StartAnimation");

          buttonScript = (ButtonScript)m_Buttons[6].GetComponent( "ButtonScript" );
          buttonScript.SetVisible( true, true );
          m_Buttons[6].BroadcastMessage("StartAnimation");

          m_ScalingInScript_Buttons.AddAnimObj(m_Buttons[2], true);
          m_FadingInScript_Buttons.AddAnimObj(m_Buttons[2], true);
          m_ScalingInScript_Buttons.AddAnimObj(m_Buttons[6], true);
          m_FadingInScript_Buttons.AddAnimObj(m_Buttons[6], true);
        }
      }

      // Second case: only four possible directions N, S, E, W
      // You have to guess in which direction the camera is looking
      else if( iMaxDirections == 4 )
      {
        // randomize the answers position
        iX = HelperFunctions.GetRandomNumber( 0, 100 );

        // Splits the draw into quarters: 0-25, 26-50, 51-75 and the rest.
        if( iX < 26 ) // 0
          iCorrectAnswer = 0;
        else if( iX > 25 && iX < 51 ) // -2
          iCorrectAnswer = 2;

        else if( iX > 50 && iX < 76 ) // -4
          iCorrectAnswer = 4;

        else
          iCorrectAnswer = 6; // -6

        // Display only the even indexed buttons (0,2,4,6)
        for (int i = 0; i < m_Buttons.Length; i++)
        {
          // Shows 0, 2, 4 and 6 when m_Buttons has 8 entries. A longer array would also show any
          // further even indices.
          if (i % 2 == 0)  // even index
          {
            buttonScript = (ButtonScript)m_Buttons[i].GetComponent( "ButtonScript" );
            buttonScript.SetVisible( true, true );
            m_Buttons[i].BroadcastMessage("StartAnimation");
            m_ScalingInScript_Buttons.AddAnimObj(m_Buttons[i], true);
            m_FadingInScript_Buttons.AddAnimObj(m_Buttons[i], true);
          }
        }
      }
      
      // Third case: eight possible directions: N, NE, E, SE, S, SW, W, NW
      else if( iMaxDirections == 8 )
      {
        // randomize the answers position
        iX = HelperFunctions.GetRandomNumber( 0, 400 );

        // Bands of 51 then 50 wide. The last band takes everything from 351 up, so 120 gives 2 and
        // 380 gives 7.
        if( iX < 51 ) // 0
          iCorrectAnswer = 0;
        else if( iX > 50 && iX < 101 ) // 1
          iCorrectAnswer = 1;
        else if( iX > 100 && iX < 151 ) // 2
          iCorrectAnswer = 2;
        else if( iX > 150 && iX < 201 ) // 3
          iCorrectAnswer = 3;
        else if( iX > 200 && iX < 251 ) // 4
          iCorrectAnswer = 4;
        else if( iX > 250 && iX < 301 ) // 5
          iCorrectAnswer = 5;
        else if( iX > 300 && iX < 351 ) // 6
          iCorrectAnswer = 6;
        else  
          iCorrectAnswer = 7; // 7


        // Display the buttons
        for( int i = 0; i < m_Buttons.Length; i++ ) 
        {
          buttonScript = (ButtonScript)m_Buttons[i].GetComponent( "ButtonScript" );
          buttonScript.SetVisible( true, true );
          m_Buttons[i].BroadcastMessage("StartAnimation");
          m_ScalingInScript_Buttons.AddAnimObj(m_Buttons[i], true);
          m_FadingInScript_Buttons.AddAnimObj(m_Buttons[i], true);
        }
      }

      else
      {
        Debug.Log( "CreateQuestion error: iMaxDirections." );
      }



      // Start the animation processes
      m_ScalingInScript_Buttons.StartAnimation();
      m_FadingInScript_Buttons.StartAnimation();

      return iCorrectAnswer;
    }


    // ======================================================================================
    // - CreateObstacle
    // Creates an obstacle and randomizes the color.
    //
    private void CreateObstacle( int iObstacleCnt )
    {
      // Refilling only when empty keeps picks distinct until every entry is used once. With 3
      // textures and 5 obstacles, the first 3 colours differ and the last 2 come from a fresh
      // list.
      if( m_ObjectList.Count <= 0 )
        FillObjects();

      if( m_ColorList.Count <= 0 )
        FillColors();

      // These are indices into the shrinking lists, not into m_Objects or m_ColorTex directly.
      int iRandomObjectListIdx = HelperFunctions.GetRandomNumber( 0, m_ObjectList.Count );
      int iRandomColorListIdx = HelperFunctions.GetRandomNumber( 0, m_ColorList.Count );


      Transform t = null;
      Texture tex = null;

      // Looks complicated adds the object as child of the object to make it
      // easier for the game logic to move Obstacles
      t = (Transform)Instantiate( m_Objects[m_ObjectList[iRandomObjectListIdx]], m_Obstacle.position, m_Obstacle.rotation );
      float RotAngle = HelperFunctions.GetRandomNumber( 0, 360 );
      t.Rotate( 0, RotAngle, 0 );
      t.BroadcastMessage( "StartAnimation" );
      t.parent = m_Root;
      t.gameObject.layer = m_iLayer;

      tex = m_ColorTex[m_ColorList[iRandomColorListIdx]];

      // iObstacleCnt must be below MAX_OBJECTS.
      m_Obstacles[iObstacleCnt] = new Obstacle( t, tex );
      m_Obstacles[iObstacleCnt].SetTex();

      // Remove the randomized lists
      m_ObjectList.RemoveAt( iRandomObjectListIdx );
      m_ColorList.RemoveAt( iRandomColorListIdx );
    }



    // ======================================================================================
    // - ButtonDown
    // ======================================================================================
    public override void ButtonDown( string strIdent, string strCallback )
    {
      ButtonScript buttonScript = (ButtonScript)m_Buttons[0].GetComponent( "ButtonScript" );

      // strCallback must parse as an integer index into m_Buttons, or Convert.ToInt32 throws. The
      // correct button is marked true in both branches.
      if( Convert.ToInt32( strCallback ) == m_iCorrectAnswer )
      {
        ChallengeCompleted( true, true );
        buttonScript = (ButtonScript)m_Buttons[m_iCorrectAnswer].GetComponent( "ButtonScript" );
        buttonScript.SetTrueFalseTex( true );
      }
      else
      {
        buttonScript = (ButtonScript)m_Buttons[Convert.ToInt32( strCallback )].GetComponent( "ButtonScript" );
        buttonScript.SetTrueFalseTex( false );

        // Set the correct button to green as well
        buttonScript = (ButtonScript)m_Buttons[m_iCorrectAnswer].GetComponent( "ButtonScript" );
        buttonScript.SetTrueFalseTex( true );

        ChallengeCompleted( false, true );
      }

    }


    // ======================================================================================
    // - ButtonRelease
    //
    public override void ButtonRelease( string strIdent, string strCallback )
    {
    }


    // ======================================================================================
    // - MovePanoramaCam
    // Moves the panorama cam to a certain direction specified by the iDrection parameter.
    //
    private void MovePanoramaCam( int iDirection )
    {
      // Cardinal directions sit at the full radius. Diagonals use 0.7 on both axes, about 0.99 of
      // the radius. With radius 15, a diagonal offset of 10.5 and 10.5 lies about 14.85 away. Each
      // yaw turns the camera toward the field centre: N sits at +z and looks along -z with yaw
      // 180. Height, pitch and roll are kept.
      Vector3 v3Position;
      Vector3 v3Rotation;
      double temp;
      
      Vector3 v3Field = m_Field.position;

      // start from the field position
      v3Position = m_Field.position;

      // copy the old camera rotation
      v3Rotation =  m_PanoramaCamTransform.eulerAngles;
      
      // copy the height
      v3Position.y = m_PanoramaCamTransform.position.y;

      switch( iDirection )
      {
        // N
        case 0:
          v3Position.z = v3Field.z + m_fTranslatePanoramaCam;
          temp = 180;
          break;

        //NE
        case 1:
          v3Position.z = v3Field.z + (m_fTranslatePanoramaCam * CAMERA_EDGE_MOVING_DISTANCE);
          v3Position.x = v3Field.x + (m_fTranslatePanoramaCam * CAMERA_EDGE_MOVING_DISTANCE);
          temp = 225;
          break;

        // E
        case 2:
          v3Position.x = v3Field.x + m_fTranslatePanoramaCam;
          temp = 270;
          break;

        // SE
        case 3:
          v3Position.z = v3Field.z - (m_fTranslatePanoramaCam * CAMERA_EDGE_MOVING_DISTANCE);
          v3Position.x = v3Field.x + (m_fTranslatePanoramaCam * CAMERA_EDGE_MOVING_DISTANCE);
          temp = 315;
          break;

        // S
        case 4:
          v3Position.z = v3Field.z - m_fTranslatePanoramaCam;
          temp = 0;
          break;

        // SW
        case 5:
          v3Position.z = v3Field.z - (m_fTranslatePanoramaCam * CAMERA_EDGE_MOVING_DISTANCE);
          v3Position.x = v3Field.x - (m_fTranslatePanoramaCam * CAMERA_EDGE_MOVING_DISTANCE);
          temp = 45;
          break;

        // W
        case 6:
          v3Position.x = v3Field.x - m_fTranslatePanoramaCam;
          temp = 90;
          break;

        // NW
        case 7:
          v3Position.z = v3Field.z + (m_fTranslatePanoramaCam * CAMERA_EDGE_MOVING_DISTANCE);
          v3Position.x = v3Field.x - (m_fTranslatePanoramaCam * CAMERA_EDGE_MOVING_DISTANCE);
          temp = 135;
          break;

        // An invalid direction leaves the camera untouched.
        default:
          Debug.Log( "MovePanoramaCam error: iDirection" );
          return;
      }

      m_PanoramaCamTransform.position = v3Position;
      v3Rotation.y = (float)temp;
      m_PanoramaCamTransform.eulerAngles = v3Rotation;
    }


    // ======================================================================================
    // - RandomObjectPosition
    // Randomizes the Object position depending on the iObstacle count. This is easier and is
    // more flexible than the method in the old DS code.
    //
    private void RandomObjectPosition( int iObjectCnt )
    {
      int iTmp = 0;
      int iCnt = 0;
      bool bIntersection = false;
      
      // The starting vector is the position of the dummy object which acts as the center of the 
      // grid field
      Vector3 v3 = m_Field.position;

      int x, y;
      Vector3 pos = m_AncorLeft.localPosition;

      // Get the horizontal distance between both ancors from the local position
      float distance = ( pos.x - m_AncorRight.localPosition.x) / GRIDSIZE;

      while (iCnt < iObjectCnt)
      {
        // Randomize the position of an obstacle based on a 4x4 grid.
        x = HelperFunctions.GetRandomNumber(0, GRIDSIZE);

        y = HelperFunctions.GetRandomNumber(0, GRIDSIZE);

        // save it to test the next object for intersection
        m_GridField[iCnt] = new GridField( x, y );

        // check if there is already an entry at this place in the array
        // object 0 always gets through this conditional because it has no predetection
        bIntersection = true;
        for (int i = 0; i < 6; i++)
        {
          if ( m_GridField[i] != null && i != iCnt)
            if( x == m_GridField[i].m_iX && y == m_GridField[i].m_iY )
            {
              bIntersection = false;
              break;
            }
        }

        // if no intersection was detected save the position
        if (bIntersection)
        {
          // Relying on GRIDSIZE = 4
          v3 = m_DummyObstacle.position;
          v3.x = v3.x + (-2 + x) * distance;
          v3.z = v3.z - (-2 + y) * distance;

          m_Obstacles[iCnt++].m_RootObject.position = v3;
        }

        // Relying on GRIDSIZE = 4
        if( iObjectCnt == 2 )
        {
          // Select x>1 or x<=1
          if (x < 2)
            x = HelperFunctions.GetRandomNumber(2, GRIDSIZE);
          else if (x > 1)
            x = HelperFunctions.GetRandomNumber(0, 2);

          // Randomly select different y column
          iTmp = y;
          do
          {
            y = HelperFunctions.GetRandomNumber(0, GRIDSIZE);
          } while (iTmp == y);

          v3 = m_Field.position;
          v3.x = v3.x + (-2 + x) * distance;
          v3.z = v3.z - (-2 + y) * distance;

          m_Obstacles[iCnt++].m_RootObject.position = v3;
        }

        // The bound stops the loop even if free cells are never drawn. Any obstacle not yet placed
        // keeps its spawn position.
        iTmp++;
        if( iTmp > 10000 )
          return;

      }
    }

    // ======================================================================================
    // - CleanupChallenge
    //
    public override void CleanupChallenge( float f )
    {
      // Add the button objects to their scaling and discolor script
      for( int i = 0; i < m_Buttons.Length; i++ )
      {
        if( m_Buttons[i] != null )
        {
          m_FadingOutScript_Buttons.AddAnimObj(m_Buttons[i], true);
          m_ScalingOutScript_Buttons.AddAnimObj(m_Buttons[i], true);
        }
      }

      m_FadingOutScript_Buttons.m_fDuration = f;
      m_ScalingOutScript_Buttons.m_fDuration = f;

      m_FadingOutScript_Buttons.StartAnimation();
      m_ScalingOutScript_Buttons.StartAnimation();

      for( int i = 0; i < m_Obstacles.Length; i++ )
      {
        if (m_Obstacles[i] != null)
          m_ScalingOutScript_Obstacle.AddAnimObj(m_Obstacles[i].m_RootObject, true);
      }

      m_ScalingOutScript_Obstacle.m_fDuration = f;
      m_ScalingOutScript_Obstacle.StartAnimation();
    }


    // ======================================================================================
    // - ShowAnswers
    //
    public override void ShowAnswers()
    {
      // Requires m_iCorrectAnswer to hold a valid button index set by the current challenge.
      ButtonScript buttonScript = (ButtonScript)m_Buttons[m_iCorrectAnswer].GetComponent( "ButtonScript" );
      buttonScript.SetTrueFalseTex( true );
    }

  } // END CLASS Point_Of_View
