/*
 * Serializable record that ties a death type to an animation name and a picture URL used for
 * sharing.
 */
using UnityEngine;

[System.Serializable]
public class Death {

	public Obstacle.DeathType type;
	public string sprite_name;
	public string remote_url;

	public Death(Obstacle.DeathType type_i, string sprite_name_i, string remote_url_i){
		type = type_i;
		sprite_name = sprite_name_i;
		remote_url = remote_url_i;
	}

}
