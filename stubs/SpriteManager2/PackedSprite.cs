// Stand-in for SpriteManager 2's PackedSprite: a SpriteBase whose frames come from a packed atlas.
public class PackedSprite : SpriteBase
{
}
