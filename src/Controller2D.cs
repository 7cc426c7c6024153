/*
 * Moves a transform by a per-call velocity after trimming it with raycasts against a layer mask,
 * so a box collider stops at obstacles. objectMove refreshes the ray origins only when the
 * collider's bounds differ from the stored ones. It then casts horizontal rays from the bottom
 * corner facing the motion and vertical rays from the matching edge, each pass shortening velocity
 * before the translate.
 */
using UnityEngine;

public class Controller2D
{
	/// <summary>
	/// Rays start this far inside the box, so a body already touching a wall still registers the
	/// hit.
	/// </summary>
	float skinWidth = .02f;
	int horizRayCount = 3;
	int vertRayCount = 3;

	float horizRaySpacing;
	float vertRaySpacing;
	Bounds objectBounds;
	BoxCollider2D objectCollider;
	LayerMask collisionMask;
	RaycastCorners rayCorners;

	//Create a new controller
	public Controller2D(BoxCollider2D _collider, LayerMask _mask)
	{
		objectCollider = _collider;
		collisionMask = _mask;
	}

	public void objectMove(Transform transform, Vector3 velocity)
	{
		// Bounds are in world space, so this refresh runs whenever the collider moves or resizes;
		// corners come from the shrunk box, then re-expanding restores the stored bounds for the
		// next comparison.
		if(objectBounds != objectCollider.bounds)
		{
			objectBounds = objectCollider.bounds;
			objectBounds.Expand(-skinWidth);
			calculateRaySpacing();
			updateRaycastCorners();
			objectBounds.Expand(skinWidth);
		}
		
		if(Mathf.Abs(velocity.x) > 0.001f)
		{
			HorizontalCollisions(ref velocity);
		}
		if(Mathf.Abs(velocity.y) > 0.001f)
		{
			VerticalCollisions(ref velocity);
		}
		transform.Translate(velocity);
	}

	//Horizontal collision raycasts
	//If there's a hit, shorten the x velocity up to the hit
	void HorizontalCollisions(ref Vector3 velocity)
	{ 
		float rayDirection = Mathf.Sign(velocity.x);
		float rayLength = Mathf.Abs(velocity.x) + skinWidth;
		for(int x = 0; x < horizRayCount; ++x)
		{
			RaycastHit2D hit = Physics2D.Raycast((rayDirection == 1 ? rayCorners.botRight : rayCorners.botLeft) + Vector2.up * (x * horizRaySpacing), Vector2.right * rayDirection, rayLength, collisionMask);
			if(hit)
			{
				// Each hit shortens the later rays, so the nearest obstacle across all rays sets
				// the final x.
				rayLength = hit.distance;
				if(hit.distance < skinWidth)
				{
					velocity.x = 0;
				}
				else
				{
					// Moving right 0.5 with a hit at distance 0.3 gives velocity.x = 0.28.
					velocity.x = (hit.distance - skinWidth) * rayDirection;
				}
			}
		}
		
	}

	//Vertical collision raycasts
	//If there's a hit, shorten the y velocity up to the hit
	void VerticalCollisions(ref Vector3 velocity)
	{
		float rayDirection = Mathf.Sign(velocity.y);
		float rayLength = Mathf.Abs(velocity.y) + skinWidth;
		for(int x = 0; x < vertRayCount; ++x)
		{
			// Adding velocity.x starts the vertical rays where the box will be after the
			// horizontal move.
			RaycastHit2D hit = Physics2D.Raycast((rayDirection == 1 ? rayCorners.topLeft : rayCorners.botLeft) + Vector2.right * (x * vertRaySpacing + velocity.x), Vector2.up * rayDirection, rayLength, collisionMask);
			if(hit)
			{
				rayLength = hit.distance;
				velocity.y = (rayLength - skinWidth) * rayDirection;
			}
		}
		
	}

	void updateRaycastCorners()
	{
		rayCorners.topLeft = new Vector2(objectBounds.min.x, objectBounds.max.y);
		rayCorners.topRight = new Vector2(objectBounds.max.x, objectBounds.max.y);
		rayCorners.botLeft = new Vector2(objectBounds.min.x, objectBounds.min.y);
		rayCorners.botRight = new Vector2(objectBounds.max.x, objectBounds.min.y);
	}
	struct RaycastCorners
	{
		public Vector2 topLeft, topRight, botLeft, botRight;
	}	
	void calculateRaySpacing()
	{
		// Needs at least 2 rays per side; with 3 rays and a height of 1, rays fall at the bottom,
		// middle and top, 0.5 apart.
		horizRaySpacing = objectBounds.size.y / (horizRayCount - 1);
		vertRaySpacing = objectBounds.size.x / (vertRayCount - 1);
	}
}
