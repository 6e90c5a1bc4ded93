/*
 * Plays the level clip and, while it plays, reduces each frame's spectrum to eight loudness values
 * in FreqVal, indexed by freq, for other components to read. Awake takes and consumes a clip
 * chosen through Settings; Start sizes the buffers and starts playback.
 */
using UnityEngine;
public class Music : MonoBehaviour {

	public enum freq {
		BASS=0,
		BASS1,
		MEDIUM,
		MEDIUM1,
		VOICE,
		VOICE1,
		HIGH,
		HIGH1
	};

	float[] freqData;
	
	float fMax;
	int nSamples;
	private Settings settings ;

	public AudioClip LevelAudioClip ;
	public float[]  FreqVal ;
	private float[] FreqStats ;
	private float[] FreqMax ;
	private float[] FreqMin ;
	
	public static Music	instance ;
	
	void Awake(){
		settings	= Settings.instance ;
		
		// A chosen clip is used once: it is kept as the retry clip and cleared, and GalaxianWave's
		// SpawnSecond is set 20 seconds before its end, so a 180 second clip gives 160.
		if( settings != null && settings.MusicAttackClip != null && Application.loadedLevelName != "Menu" ){
           LevelAudioClip	    = settings.MusicAttackClip ;
           GameObject GalaxianWaveObject = GameObject.Find("GalaxianWave");
           if(GalaxianWaveObject !=null){
             GalaxianWave galaxian=GalaxianWaveObject.GetComponent<GalaxianWave>(); 
             if(galaxian !=null){
               galaxian.SpawnSecond = settings.MusicAttackClip.length - 20;
             }
           }
           settings.MusicAttackClipRetry   = settings.MusicAttackClip ;
			settings.MusicAttackClip	    = null ;
			settings.GalaxianReplace 	  = false ;
		}	
		
	    instance	= this ;
	}
	
	void Start () {

		// Half the output rate is the top frequency the 1024 spectrum bins span; at 48000 Hz each
		// bin covers 24000 / 1024, about 23.4 Hz.
		fMax		= AudioSettings.outputSampleRate/2;
		nSamples	= 1024;

		settings	=	FindObjectOfType(typeof(Settings)) as Settings ;
		
		freqData    = new float[nSamples];
		FreqVal		= new float[ 8 ] ;
		FreqStats	= new float[ 8 ] ;
		FreqMax		= new float[ 8 ] ;
		FreqMin		= new float[ 8 ] ;
		
		for( int i =0; i < 8; i++) FreqMin[ i ] = 90.0f ;

		audio.clip	= LevelAudioClip ;
		audio.Play();
	}
	
	float BandVolGood(float fLow, float fHigh){
		fLow = Mathf.Clamp(fLow, 20, fMax); // limit low...
		fHigh = Mathf.Clamp(fHigh, fLow, fMax); // and high frequencies
		
		int n1 = (int) Mathf.Floor(fLow * nSamples / fMax);
		int n2 = (int) Mathf.Floor(fHigh * nSamples / fMax);
				
		float sum = 0;
		
		for (int i=n1; i<n2; i++)
		{
			sum += freqData[i] * i;
		}
				
		return sum / (n2 - n1 + 1);
	}
	/// <summary>
	/// Root mean square over bins n1 to n2 - 1, divided by their count plus one: with fMax 24000,
	/// 512 to 1024 Hz sums bins 21 to 42 and divides by 23. A band above fMax clamps to no bins and
	/// gives 0; Apple doubles the mean first.
	/// </summary>
	float BandVol(float fLow, float fHigh){
		fLow = Mathf.Clamp(fLow, 20, fMax); // limit low...
		fHigh = Mathf.Clamp(fHigh, fLow, fMax); // and high frequencies
		
		int n1 = (int) Mathf.Floor(fLow * nSamples / fMax);
		int n2 = (int) Mathf.Floor(fHigh * nSamples / fMax);
				
		float sum = 0;
		
		for (int i=n1; i<n2; i++)
		{
			sum += freqData[i] * freqData[i];
		}
		
		float bandVol = sum / (n2 - n1 + 1);
		
        if(settings && settings.IsApple) bandVol *= 2.0f;
        
		return Mathf.Sqrt(bandVol);
	}
	// Update is called once per frame
	void Update () {
        // Spectrum is read only while playing and not on the frame N is pressed; otherwise FreqVal
        // keeps its last values.
        if( audio.isPlaying && !Input.GetKeyDown(KeyCode.N))  {
            audio.GetSpectrumData(freqData,0,FFTWindow.Rectangular);
            FreqVal[ (int) freq.BASS		] 	= BandVol(20, 32);
          	FreqVal[ (int) freq.BASS1		] 	= BandVol(32, 512);
            FreqVal[ (int) freq.MEDIUM		] 	= BandVol(512, 1024);
            FreqVal[ (int) freq.MEDIUM1		] 	= BandVol(1024, 2048);
            FreqVal[ (int) freq.VOICE		] 	= BandVol(2048, 4096);
            FreqVal[ (int) freq.VOICE1		] 	= BandVol(4096, 8192);
            FreqVal[ (int) freq.HIGH		] 	= BandVol(8192, 16384);
            FreqVal[ (int) freq.HIGH1		] 	= BandVol(16384, 20000);
        }
	}
}
