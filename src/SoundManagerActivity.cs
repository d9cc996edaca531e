/*
 * Plays sound effects and music through one lazily created component. Awake adds ten effect
 * AudioSources and two music AudioSources to its GameObject and loads every clip from Resources
 * into static fields, which callers pass back into PlaySound, PlayMusic and the stop and query
 * methods. Effects go to the first idle channel, while music alternates between the two music
 * channels so that a new track fades in as the old one fades out. The fading flags and stored fade
 * coroutines are shared by the play, stop and fade methods, and the mute flags are read on each
 * play and, for music, every frame.
 */
using UnityEngine;
using System.Collections;

public class SoundManagerActivity:Activity 
{	
	/// <summary>
	/// Filled by getInstance on first use; all callers share this one component.
	/// </summary>
	protected static SoundManagerActivity _instance; 

	/**** General Audios ****/
	// Music
	public static AudioClip Main_theme;
	public static AudioClip Ankora_day_theme;
	public static AudioClip Ankora_night_theme;
	public static AudioClip Anks_theme;
	public static AudioClip Rainy_day_theme;
	public static AudioClip Fight_theme;
	public static AudioClip Mun_theme;
	
	// Ambients
	public static AudioClip day_ambient;
    public static AudioClip night_ambient;

	//Steps
	public static AudioClip step1;
	public static AudioClip step2;

	// Items
	public static AudioClip coin_increase;
	public static AudioClip coin_remove;

	// Interactions
	public static AudioClip open_door;
	public static AudioClip box_break;
	public static AudioClip fishing;
	public static AudioClip fish_reel;
	public static AudioClip chest_open;
	public static AudioClip structure_break;

	// Actions
	public static AudioClip build;
	public static AudioClip eat;
	public static AudioClip impact;
	public static AudioClip create_material;
	public static AudioClip create_tool;
	public static AudioClip create_potion;
	public static AudioClip cook;
	public static AudioClip hoe;
	public static AudioClip dig;
	public static AudioClip end_dig;
	public static AudioClip saw;
	public static AudioClip magic_effect;
	public static AudioClip magic_spell;
	public static AudioClip inventory_open;
	public static AudioClip lantern;	
	public static AudioClip book;
	public static AudioClip explorer_device;
	public static AudioClip enemy_notify;
	public static AudioClip end_build;
	public static AudioClip forge;
	public static AudioClip click;
	public static AudioClip bell;
	public static AudioClip attack;
	public static AudioClip death;
	public static AudioClip effort;
	public static AudioClip effort2;
	public static AudioClip effort3;
	public static AudioClip hello;
	public static AudioClip hit1;
	public static AudioClip hit2;
	public static AudioClip hit3;
	public static AudioClip laugh;
	public static AudioClip no;
	public static AudioClip sleep;
	public static AudioClip sorrow;
	public static AudioClip suprise;
	public static AudioClip attack2;
	public static AudioClip fear;
	public static AudioClip disagree;
    public static AudioClip sword;
	public static AudioClip drink;

	// NPCs
	public static AudioClip big_explosion;
	public static AudioClip spaceship;
	public static AudioClip arrow_throw;
	public static AudioClip rabbit;
	public static AudioClip frog;
	public static AudioClip pig;

	// Misc
	public static AudioClip take_water;
	public static AudioClip alert;
	public static AudioClip alert_bad;
	public static AudioClip drum;

	public static AudioClip mouse;
	public static AudioClip pick;
	public static AudioClip bubbles;
	public static AudioClip pick_rock;
	public static AudioClip rock_drop;
	public static AudioClip duck;
	/**** ****/

	protected const int channelNumber=10;

	/// <summary>
	/// Effect channels: PlaySoundCoroutine scans them from index 0, so lower indices are taken
	/// first, and when all ten are busy a new effect is dropped.
	/// </summary>
	public AudioSource [] channels = new AudioSource[channelNumber];
	/// <summary>
	/// Two music channels let one track fade in while the other fades out; PlayMusicCoroutine
	/// prefers channelMusic1 whenever it is idle.
	/// </summary>
	public AudioSource channelMusic1;
	public AudioSource channelMusic2;

	/// <summary>
	/// True while a fade coroutine runs on the matching music channel; the fade clears it when it
	/// ends, and PlayMusicCoroutine clears it when it stops that fade.
	/// </summary>
	protected bool fading_channel1;
	protected bool fading_channel2;
	// The fade running on each music channel, so that new music can stop it alone.
	protected Coroutine fade_music1;
	protected Coroutine fade_music2;

	/// <summary>
	/// When set, new music or effects still start, but at volume 0.
	/// </summary>
	public bool b_music_muted;
	public bool b_sounds_muted;

	/// <summary>
	/// Blocks PlaySound for the first half second after Awake; effects requested in that time are
	/// dropped, not queued. Music is not affected.
	/// </summary>
	bool ini_wait = true;
	
	public SoundManagerActivity()
	{
	}
	
	/// <summary>
	/// Adding the component runs Awake at once, so the channels and clips exist before the instance
	/// is registered with ActivityManager.
	/// </summary>
	public static SoundManagerActivity getInstance(){
		if(_instance==null) {
			
			GameObject go = new GameObject("SoundManagerActivity");
			_instance = go.AddComponent<SoundManagerActivity>();
			
			ActivityManager.getInstance().register(_instance);

			moveToActivitiesGroup(_instance);
			ActivityManager.getInstance().addActivityToExceptionList(_instance);
		}
		
		return _instance;
	}
	
	/// <summary>
	/// Adds twelve AudioSources to this GameObject, ten for effects and then the two music
	/// channels, all given the same rolloff settings.
	/// </summary>
	protected virtual void Awake () {
		for (int i=0; i<channelNumber; i++) {
			channels[i]= gameObject.AddComponent<AudioSource>();
			ConfigureChannel(channels[i]);
		}
		
		channelMusic1= gameObject.AddComponent<AudioSource>();
		ConfigureChannel(channelMusic1);
		channelMusic2= gameObject.AddComponent<AudioSource>();
		ConfigureChannel(channelMusic2);

		/* Load all audios */
		// Main Music
		Main_theme = (AudioClip)Resources.Load("Sound/music/Main_theme");
		Ankora_day_theme = (AudioClip)Resources.Load("Sound/music/Ankora_day_theme");
		Ankora_night_theme = (AudioClip)Resources.Load("Sound/music/Ankora_night_theme");
		Anks_theme = (AudioClip)Resources.Load("Sound/music/Anks_theme");
		Rainy_day_theme = (AudioClip)Resources.Load("Sound/music/Rainy_day_theme");
		Fight_theme = (AudioClip)Resources.Load("Sound/music/Fight_theme");
		Mun_theme = (AudioClip)Resources.Load("Sound/music/Mun_theme");

		// General Ambient
		day_ambient=(AudioClip)Resources.Load("Sound/fx/day_ambient");
        night_ambient=(AudioClip)Resources.Load("Sound/fx/night_ambient");

		// Interactions
		take_water=(AudioClip)Resources.Load("Sound/fx/take_water");
		open_door=(AudioClip)Resources.Load("Sound/fx/open_door");
		pick=(AudioClip)Resources.Load("Sound/fx/pick");
		fishing=(AudioClip)Resources.Load("Sound/fx/fishing");
		fish_reel=(AudioClip)Resources.Load("Sound/fx/fish_reel");
		box_break=(AudioClip)Resources.Load("Sound/fx/box_break");
		alert=(AudioClip)Resources.Load("Sound/fx/alert");
		alert_bad=(AudioClip)Resources.Load("Sound/fx/alert_bad");
		drink=(AudioClip)Resources.Load("Sound/fx/drink");
		eat=(AudioClip)Resources.Load("Sound/fx/eat");

		// Items
		coin_increase=(AudioClip)Resources.Load("Sound/fx/coin_increase");
		coin_remove=(AudioClip)Resources.Load("Sound/fx/coin_remove");

		// NPCs
		big_explosion=(AudioClip)Resources.Load("Sound/fx/explosion1");
		spaceship=(AudioClip)Resources.Load("Sound/fx/spaceship1");
		chest_open=(AudioClip)Resources.Load("Sound/fx/chest_open");
		arrow_throw=(AudioClip)Resources.Load("Sound/fx/arrow_throw");
		structure_break=(AudioClip)Resources.Load("Sound/fx/structure_break");

		// Steps
		step1=(AudioClip)Resources.Load("Sound/fx/step1");
		step2=(AudioClip)Resources.Load("Sound/fx/step2");
		
		// Actions
		build=(AudioClip)Resources.Load("Sound/fx/build");
		bubbles=(AudioClip)Resources.Load("Sound/fx/bubbles");
		create_material=(AudioClip)Resources.Load("Sound/fx/create_material");
		create_tool=(AudioClip)Resources.Load("Sound/fx/create_tool");
		create_potion=(AudioClip)Resources.Load("Sound/fx/create_potion");
		cook=(AudioClip)Resources.Load("Sound/fx/cook");
		drum=(AudioClip)Resources.Load("Sound/fx/drum");
		frog=(AudioClip)Resources.Load("Sound/fx/frog");
		pick_rock=(AudioClip)Resources.Load("Sound/fx/pick_rock");
		rock_drop=(AudioClip)Resources.Load("Sound/fx/rock_drop");
		hoe=(AudioClip)Resources.Load("Sound/fx/hoe");
		dig=(AudioClip)Resources.Load("Sound/fx/dig");
		end_dig=(AudioClip)Resources.Load("Sound/fx/end_dig");
		saw=(AudioClip)Resources.Load("Sound/fx/saw");
		magic_effect=(AudioClip)Resources.Load("Sound/fx/magic_effect");
		magic_spell=(AudioClip)Resources.Load("Sound/fx/magic_spell");
		inventory_open=(AudioClip)Resources.Load("Sound/fx/inventory_open");
		lantern=(AudioClip)Resources.Load("Sound/fx/lantern");
		book=(AudioClip)Resources.Load("Sound/fx/book");
		explorer_device=(AudioClip)Resources.Load("Sound/fx/explorer_device");
		enemy_notify=(AudioClip)Resources.Load("Sound/fx/enemy_notify2");
		end_build=(AudioClip)Resources.Load("Sound/fx/end_build");
		impact=(AudioClip)Resources.Load("Sound/fx/impact");
		
		forge=(AudioClip)Resources.Load("Sound/fx/forge");
        sword = (AudioClip)Resources.Load("Sound/fx/sword2");
		
		// UI
		click=(AudioClip)Resources.Load("Sound/fx/click");
		bell=(AudioClip)Resources.Load("Sound/fx/bell");
		
		//Poring Sounds
		mouse=(AudioClip)Resources.Load("Sound/fx/mouse");
		pig=(AudioClip)Resources.Load("Sound/fx/pig");
		duck =(AudioClip)Resources.Load("Sound/fx/duck");
		rabbit=(AudioClip)Resources.Load("Sound/fx/rabbit");

		// Mun Sounds
		attack=(AudioClip)Resources.Load("Sound/fx/Mun/attack");
		death=(AudioClip)Resources.Load("Sound/fx/Mun/death");
		effort=(AudioClip)Resources.Load("Sound/fx/Mun/effort");
		effort2=(AudioClip)Resources.Load("Sound/fx/Mun/effort2");
		effort3=(AudioClip)Resources.Load("Sound/fx/Mun/effort3");
		hello=(AudioClip)Resources.Load("Sound/fx/Mun/hello");
		hit1=(AudioClip)Resources.Load("Sound/fx/Mun/hit1");
		hit2=(AudioClip)Resources.Load("Sound/fx/Mun/hit2");
		hit3=(AudioClip)Resources.Load("Sound/fx/Mun/hit3");
		laugh=(AudioClip)Resources.Load("Sound/fx/Mun/laugh");
		no=(AudioClip)Resources.Load("Sound/fx/Mun/no");
		sleep=(AudioClip)Resources.Load("Sound/fx/Mun/sleep");
		sorrow=(AudioClip)Resources.Load("Sound/fx/Mun/sorrow");
		suprise=(AudioClip)Resources.Load("Sound/fx/Mun/suprise");
		attack2=(AudioClip)Resources.Load("Sound/fx/Mun/attack2");
		fear=(AudioClip)Resources.Load("Sound/fx/Mun/fear");
		disagree=(AudioClip)Resources.Load("Sound/fx/Mun/disagree");

		StartCoroutine (endIniWait ());

		/* ***** */
	}

	IEnumerator endIniWait(){
		yield return new WaitForSeconds (0.5f);
		ini_wait = false;
	}
		
	/// <summary>
	/// Unlike SkillActivity's init, opening depends on the base class: when base.init fails, the
	/// state is left unchanged and false is returned.
	/// </summary>
	public override bool init()
	{
		if(!base.init())
			return false;

		setState = State.OPENED;
		return true;
	}
	
	/// <summary>
	/// Same pattern as init: the state becomes CLOSED only when base.finish succeeds.
	/// </summary>
	public override bool finish()
	{
		if(!base.finish())
			return false;
		
		setState = State.CLOSED;
		return true;
	}

	/// <summary>
	/// Waits delay seconds, then takes the first channel that is idle at that moment rather than at
	/// the time of the call; the clip's volume and loop setting replace whatever that channel held
	/// before.
	/// </summary>
	protected IEnumerator PlaySoundCoroutine(AudioClip audioClip, float delay=0f, bool loop=false, float volume=1f) {
		yield return new WaitForSeconds(delay);
		bool b_chanel_found=false;
		for (int i=0; i<channelNumber && b_chanel_found==false; i++) {
			if (channels[i].isPlaying==false) {
				channels[i].volume=volume;
				channels[i].clip=audioClip;
				channels[i].loop=loop;
				channels[i].Play();
				
				b_chanel_found=true;
			}
		}
	}
	/// <summary>
	/// Music goes to channelMusic1 when it is idle and otherwise to channelMusic2, and the other
	/// channel is faded out if it is playing. Example: with track A on channel 1, playing B puts B
	/// on channel 2, fading in over volume/1 seconds (0.5 s at the default 0.5), while A fades out
	/// from 0.5 in about a third of a second.
	/// </summary>
	protected IEnumerator PlayMusicCoroutine(AudioClip audioClip, float delay=0f, bool loop=false, float volume=1f) {
		yield return new WaitForSeconds(delay);
		// New music during a music fade stops that fade, and clears the flag it would clear at its
		// end; pending sounds and the endIniWait timer go on.
		if (fading_channel1) {
			StopCoroutine(fade_music1);
			fading_channel1 = false;
		}
		if (fading_channel2) {
			StopCoroutine(fade_music2);
			fading_channel2 = false;
		}
		if (channelMusic1.isPlaying==false) {
			channelMusic1.clip=audioClip;
			channelMusic1.loop=loop;
			fade_music1 = StartCoroutine(fadeInSound(channelMusic1, volume));
			if(channelMusic2.isPlaying==true){
				fade_music2 = StartCoroutine(fadeOutSound(channelMusic2, channelMusic2.volume));
			}
		} else {
			channelMusic2.clip=audioClip;
			channelMusic2.loop=loop;
			fade_music2 = StartCoroutine(fadeInSound(channelMusic2, volume));
			if(channelMusic1.isPlaying==true){
				fade_music1 = StartCoroutine(fadeOutSound(channelMusic1, channelMusic1.volume));
			}
		}
	}
	
	/// <summary>
	/// Every channel, effect and music alike, gets linear rolloff with a minimum distance of 500.
	/// </summary>
	protected void ConfigureChannel(AudioSource source){
		source.rolloffMode=AudioRolloffMode.Linear;
		source.minDistance=500;
	}
	
	/// <summary>
	/// A muted call still starts a channel at volume 0, so the effect occupies a channel and shows
	/// up in IsPlayingSound.
	/// </summary>
	public void PlaySound(AudioClip audioClip, float delay=0f, bool loop=false, float volume=1f) {

		if (b_sounds_muted) {
			volume=0f;
		}

		if (!ini_wait) {
			StartCoroutine(PlaySoundCoroutine(audioClip, delay, loop, volume));
		}
	}
	
	/// <summary>
	/// By default it stops only the first matching channel; pass false to stop every channel
	/// playing this clip.
	/// </summary>
	public void StopSound(AudioClip audioClip, bool stopOnlyFirst=true){
		for (int i=0; i<channelNumber; i++) {
			if (channels[i].isPlaying && channels[i].clip==audioClip) {
				channels[i].Stop();
				if (stopOnlyFirst) {
					break;
				}
			}
		}
	}

	/// <summary>
	/// The default volume of 0.5 matches the level MuteMusic restores on unmute.
	/// </summary>
	public void PlayMusic(AudioClip audioClip, float delay=0f, bool loop=false, float volume=0.5f) {
		
		if (b_music_muted) {
			volume=0f;
		}

		StartCoroutine(PlayMusicCoroutine(audioClip, delay, loop, volume));
	}
	
	/// <summary>
	/// Only the first music channel found playing this clip is affected. A fade started here is
	/// stored in fade_music1 or fade_music2, so a later PlayMusic can stop it.
	/// </summary>
	public void StopMusic(AudioClip audioClip, bool fadeOut=false) {
		if (channelMusic1.isPlaying && channelMusic1.clip==audioClip) {
			if (fadeOut) {
				fade_music1 = StartCoroutine(fadeOutSound(channelMusic1, channelMusic1.volume));
			} else {
			channelMusic1.Stop();
			}
		} else if (channelMusic2.isPlaying && channelMusic2.clip==audioClip) {
			if (fadeOut) {
				fade_music2 = StartCoroutine(fadeOutSound(channelMusic2, channelMusic2.volume));
			} else {
			channelMusic2.Stop();
			}
		}
	}

	/// <summary>
	/// True when either music channel is playing this clip, including one that is still fading out.
	/// </summary>
	public bool IsPlayingMusic(AudioClip audioClip) {
		if (channelMusic1.isPlaying && channelMusic1.clip == audioClip) {
			return true;
		} else if (channelMusic2.isPlaying && channelMusic2.clip == audioClip) {
			return true;
		}
		return false;		
	}

	/// <summary>
	/// Checks all ten effect channels; an effect playing at volume 0 because sounds are muted also
	/// counts.
	/// </summary>
	public bool IsPlayingSound(AudioClip audioClip) {
		for (int i = 0; i < channelNumber; i++) {
			if (channels[i].isPlaying && channels[i].clip == audioClip) {
				return true;
			}
		}
		
		return false;		
	}
	
	/// <summary>
	/// When several channels play the same clip, the loop keeps the last match, so only the
	/// highest-index one fades.
	/// </summary>
	public void StartSoundFadeOut (AudioClip clip) {
		AudioSource source = null;
		for (int i=0; i<channelNumber; i++) {
			if (channels[i].isPlaying && channels[i].clip==clip) {
				source=channels[i];
			}
		}
		
		if (source!=null) {
			StartCoroutine(fadeOutSound(source));
		}
	}
	
	/// <summary>
	/// Lowers the volume by 1.5 per second, one step per frame, then stops the channel; starting
	/// from 1 the fade lasts about two thirds of a second. Effect channels start from the default
	/// of 1 because StartSoundFadeOut passes no volume.
	/// </summary>
	public IEnumerator fadeOutSound(AudioSource channel, float startVolume=1f) {
		
		if (channel==channelMusic1) {
			fading_channel1=true;
		} else if (channel==channelMusic2) {
			fading_channel2=true;
		}
		
		channel.volume=startVolume;
		
		while (channel.volume>0) {
			channel.volume-=Time.deltaTime*1.5f;
			if (channel.volume<=0) {
				channel.volume=0;
			}
			
			yield return new WaitForEndOfFrame();
		}
		
		// Reached only once the volume is 0, so a fade stopped part way leaves the channel
		// playing.
		channel.Stop();
		
		if (channel==channelMusic1) {
			fading_channel1=false;
		} else if (channel==channelMusic2) {
			fading_channel2=false;
		}			
	}

	/// <summary>
	/// Starts the channel at volume 0 and raises it by 1 per second up to endVolume; at the default
	/// music volume of 0.5 this takes half a second.
	/// </summary>
	IEnumerator fadeInSound(AudioSource channel, float endVolume=1f) {
		
		if (channel==channelMusic1) {
			fading_channel1=true;
		} else if (channel==channelMusic2) {
			fading_channel2=true;
		}
		
		channel.volume=0;
		channel.Play();
		
		// With endVolume 0 (music muted) the loop never runs, so the channel plays silently and
		// the flag is cleared at once.
		while (channel.volume<endVolume) {
			channel.volume+=Time.deltaTime*1;
			if (channel.volume>=endVolume) {
				channel.volume=endVolume;
			}
			
			yield return new WaitForEndOfFrame();
		}
		
		if (channel==channelMusic1) {
			fading_channel1=false;
		} else if (channel==channelMusic2) {
			fading_channel2=false;
		}			
	}
	
	/// <summary>
	/// Sets the global AudioListener volume, which silences every channel without touching the mute
	/// flags or the channel volumes.
	/// </summary>
	public void Mute(bool mute) {
		if (mute) {
			AudioListener.volume=0f;
		} else {
			AudioListener.volume=1f;
		}
	}
	
	/// <summary>
	/// Unmuting sets both music channels to 0.5, including one that is idle or was playing at
	/// another volume.
	/// </summary>
	public void MuteMusic(bool mute) {
		if (mute) {
			channelMusic1.volume=0;
			channelMusic2.volume=0;
		} else {
			channelMusic1.volume=0.5f;
			channelMusic2.volume=0.5f;
		}

		b_music_muted = mute;
	}

	/// <summary>
	/// Muting stops the effects already playing; effects started later play at volume 0 through
	/// PlaySound.
	/// </summary>
	public void MuteSounds(bool mute) {
		if (mute) {
			StopAllSounds ();
		} 
		b_sounds_muted = mute;
	}
	
	public void StopAllSounds() {
		for (int i=0; i<channelNumber; i++) {
			channels[i].Stop();
		}
	}
	
	public void StopAllMusic() {
		channelMusic1.Stop();
		channelMusic2.Stop();
	}
	
	/// <summary>
	/// On every frame while music is muted, both music volumes are set back to 0, so a fade started
	/// before muting cannot keep raising them.
	/// </summary>
	void Update () {
		if (b_music_muted) {
			channelMusic1.volume=0;
			channelMusic2.volume=0;
		}
	}
}
