/*
 * Plays music and sound effects through two `AudioSource` components created in `Start`, one
 * looping music and one for one-shot effects, each sent to its own mixer group. Effect methods
 * scale a fixed per-clip factor by `sfx_volume`. Music changes go through `play_music`, which
 * keeps at most one fade coroutine running, fades the old track out over 0.5 s and fades the new
 * one in to `music_volume` times a per-track percentage. Gameplay tracks follow an order shuffled
 * once per session.
 */
using UnityEngine;
using System.Collections;

using UnityEngine.Audio;

public class Music_Control : MonoBehaviour {

	AudioSource music_source;
	public AudioSource sfx_source;

	public float music_volume;
	public float sfx_volume;

	public AudioClip get_weapon;
	public AudioClip reload;
	public AudioClip bounceA;
	public AudioClip bounceB;

	public AudioClip unstRebuild;
	public AudioClip unstDrop;

	public AudioClip[] diveNoises;

	public AudioClip music_menu;
	public AudioClip music_breed;
	public AudioClip[] music_gameplay;

	/// <summary>
	/// Holds a permutation of 0–3 that orders the first four `music_gameplay` clips;
	/// `music_gameplay` needs at least four entries.
	/// </summary>
	int[] soundtrack_setup;
	int soundtrack_iterator = 0;

	bool initial_music_play = true;
	IEnumerator fade;

	public AudioMixerGroup SFX;
	public AudioMixerGroup MUSIC;

	// Use this for initialization
	void Start () {
		music_volume = 0.27f;
		sfx_volume = 0.35f;
		music_source = gameObject.AddComponent<AudioSource> ();
		sfx_source = gameObject.AddComponent<AudioSource> ();

		music_source.outputAudioMixerGroup = MUSIC;
		sfx_source.outputAudioMixerGroup = SFX;

		music_source.volume = music_volume;
		music_source.loop = true;


		initial_music_play = true;

		soundtrack_setup = new int[4];
		System.Collections.Generic.List<int> list = new System.Collections.Generic.List<int>();

		for(int i = 0; i < 4; i++){
			list.Add (i);
		}

		// Draws without replacement from the list 0..3, so each index appears exactly once. For
		// example, draws giving 2, 0, 3, 1 play those tracks in that order.
		for(int i = 0; i < 4; i++){
			int rand = Random.Range (0, list.Count);
			int x = list[rand];
			list.RemoveAt(rand);
			soundtrack_setup [i] = x;
		}


	}

	public void play_singleWoosh(int index){
		if (index == 0) {
			// Index 0 plays `singleWoosh` at 8% of `sfx_volume`. Any other index plays
			// `revertWoosh` at 20%, so with the default 0.35 that gives 0.028 and 0.07.
			sfx_source.PlayOneShot (singleWoosh, 0.08f * sfx_volume);
		} else {
			sfx_source.PlayOneShot (revertWoosh, 0.20f * sfx_volume);
		}
	}
		
	public void play_unst_drop(){
		sfx_source.PlayOneShot (unstDrop, 0.5f*sfx_volume);
	}

	public void play_unst_rebuild(){
		sfx_source.PlayOneShot (unstRebuild, 0.2f*sfx_volume);
	}

	public void play_reload(){
		sfx_source.PlayOneShot (reload, 0.3f * sfx_volume);
	}

	public void play_getWeapon(){
		sfx_source.PlayOneShot (get_weapon, 0.2f*sfx_volume);
	}

	public void play_fancy_display(int index){
		sfx_source.PlayOneShot (fancy_display[index], 0.2f*sfx_volume);
	}

	public void play_mouseover_breed(){
		sfx_source.PlayOneShot (breed_mouseover[0], 0.07f*sfx_volume);
	}

	public void play_option(){
		sfx_source.PlayOneShot (escapeMenu, 0.6f*sfx_volume);
	}

	public void play_menu_click(){
		sfx_source.PlayOneShot (escapeMenu, 1f*sfx_volume);
	}

	public void play_menu_m_over(){
		sfx_source.PlayOneShot (menu_m_over, 0.02f*sfx_volume);
	}

	public AudioClip exitRoom;
	public void play_exitRoom(){
		// The exit sound starts 0.2 s after the call, at the full `sfx_volume`.
		StartCoroutine (delay_effect_exitRoom ());
	}

	IEnumerator delay_effect_exitRoom(){
		yield return new WaitForSeconds (0.2f);
		sfx_source.PlayOneShot (exitRoom, sfx_volume);
	}

	public AudioClip shiftMenu;
	public void play_hybridCreated_(){
		sfx_source.PlayOneShot (hybridCreated, 0.07f*sfx_volume);
	}

	public void play_menuShift(){
		sfx_source.PlayOneShot (shiftMenu, 0.08f*sfx_volume);
	}

	public AudioClip enterRoom;
	public AudioClip escapeMenu;
	public AudioClip menu_m_over;
	public AudioClip buttons_appear;
	public AudioClip buttons_shift;
	public AudioClip click_breedButton;
	public void play_clickBreedbutton(){
		sfx_source.PlayOneShot (click_breedButton, 0.22f*sfx_volume);	
	}

	public void play_enterRoom(){
		sfx_source.PlayOneShot (enterRoom, 0.2f*sfx_volume);
	}

	public void play_buttons_appear(){
		sfx_source.PlayOneShot (buttons_appear, 0.05f*sfx_volume);
	}

	public void play_buttons_shift(){
		sfx_source.PlayOneShot (buttons_shift, 0.03f*sfx_volume);
	}



	void play_music(AudioClip theClip, float percent){
		// Stopping the running fade first keeps two fades from stepping the same volume at once. A
		// fade cut short leaves the volume partly lowered, and the next fade starts from there.
		if (fade != null)
			StopCoroutine (fade);

		fade = fade_to_new_music(theClip, percent);
		StartCoroutine (fade);
	}

	public void play_gameplay_music(){
        // After the fourth track the iterator wraps to 0, so the same shuffled order repeats.
        play_music (music_gameplay[soundtrack_setup[soundtrack_iterator]], 0.12f);
        soundtrack_iterator++;

        if(soundtrack_iterator == 4){soundtrack_iterator = 0;}

	}

	public void play_breed_music(){
		play_music (music_breed, 0.6f);
	}

	public void play_menu_music (){
		// The first menu request starts the clip directly at `music_volume` with no fade. Later
		// requests fade in to `music_volume` times 1.
		if(initial_music_play){
			music_source.clip = music_menu;
			music_source.Play ();
			initial_music_play = false;
		}else
			play_music (music_menu, 1f);
	}

	IEnumerator fade_to_new_music(AudioClip next_song, float percentage){

		// Each of five steps removes 20% of the starting volume. With 0.27 it falls by 0.054 every
		// 0.1 s to about 0, and it is then forced to exactly 0.
		float initalVol = music_source.volume;
	
		for (int i = 0; i < 5; i++) {
			music_source.volume -= 0.2f * initalVol;
			yield return new WaitForSeconds (0.1f);
		}
		music_source.Stop ();
		music_source.volume = 0;
		music_source.clip = next_song;
		music_source.Play ();

		// Rises in five steps to `music_volume` times `percentage`. For gameplay that is 0.27 ×
		// 0.12 = 0.0324, reached 0.5 s after the new clip starts.
		for (int i = 0; i < 5; i++) {
			music_source.volume += 0.2f * music_volume*percentage;
			yield return new WaitForSeconds (0.1f);
		}
	}

    public AudioClip singleWoosh;
    public AudioClip revertWoosh;
    public AudioClip hybridCreated;

    public AudioClip[] fancy_display;
    public AudioClip[] breed_mouseover;
}
