// Stand-in for 2D Toolkit's plain sprite: everything it does here is in tk2dBaseSprite.
public class tk2dSprite : tk2dBaseSprite {
}
