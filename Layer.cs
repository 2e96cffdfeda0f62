/// Layer numbers and bitmasks as an enumeration
public enum Layer
{
	/// Default Layer
	Default = 0,
	
	/// Special Layer for overlapped views - Not hit by raycast or other collisions.
	Overlay = 9,
	/// Layer for skimming over water - excluded from normal collisions.
	SkimmableSurface = 8,
	/// Player score overlays must be visible when paused.
	ScoreOverlay = 11,
	/// The layer for overlays that should not be hidden when the game is paused.
	NonHideableOverlay = 10,
	/// Built-in transparent effects layer.
	TransparentFX = 1,
	/// Built-in layer ignored by raycasts.
	IgnoreRaycast = 2,
	
	
	/// The Overlay layer bitmask
	OverlayBit = 1 << Overlay,
	/// Transparent effects layer bitmask
	TransparentFXBit = 1 << TransparentFX,
	/// The Score overlay layer bitmask
	ScoreOverlayBit = 1 << ScoreOverlay,
	/// The Non-hideable overlay layer bitmask
	NonHideableOverlayBit = 1 << NonHideableOverlay,
	/// Ignore raycast layer bitmask
	IgnoreRaycastBit = 1 << IgnoreRaycast,
	/// Default Layer bitmask
	DefaultBit = 1 << Default,
	/// The Layer used for skimmable surfaces bitmask
	SkimmableSurfaceBit = 1 << SkimmableSurface
}
