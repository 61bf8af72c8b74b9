/*
 * Player view that adds nothing to BasePlayerView's behaviour.
 */
using UnityEngine;

public class PlayerViewGame : BasePlayerView {
}
