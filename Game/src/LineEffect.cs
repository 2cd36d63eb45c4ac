/*
 * Draws an animated line effect (lightning, trails, tracers) through a child object that holds a
 * LineRendererWrapper, rebuilding the vertex list every frame. Awake must run first: it creates
 * the child, the renderer, the point lists and a private material copy, then hides the child until
 * something is drawn. Each Update advances a timer, lets the trail or tracer logic refill
 * setPoints, and calls PlotLine. PlotLine fills verticesBuffer from setPoints or fixedPoints, then
 * applies zigs and curves in a configurable order and can place particles. DrawLine then uploads
 * the points, adjusts texture tiling, scrolling and animation, and shows the line and its sound.
 * verticesBuffer, totalLength and zigPM are shared by these steps and recomputed along the way.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

[AddComponentMenu("FX/Line Effect")]
public class LineEffect : MonoBehaviour {

	public bool debugLineEffect;

	/// <summary>
	/// Child game object that holds the line renderer
	/// </summary>
	protected GameObject lineChild;

	/// <summary>
	/// Line object that is actually rendered in the scene
	/// </summary>
	protected LineRendererWrapper line;

	/// <summary>
	/// Base scale of the white lightning dash texture found on Mat
	/// </summary>
	protected Vector2 matBaseScale;

	/// <summary>
	/// Scales the white lightning dash texture found on Mat
	/// </summary>
	protected Vector2 matScale;

	/// <summary>
	/// Stores the points that are drawn on the line
	/// </summary>
	public Vector3[] fixedPoints;
	
	/// <summary>
	/// Multiply all points by this before drawing
	/// </summary>
	public float fixedPointScalar = 1;

	/// <summary>
	/// Line object's start width.
	/// </summary>
	public float lineStartWidth = 1;

	/// <summary>
	/// Line object's end width.
	/// </summary>
	public float lineEndWidth = 1;

	/// <summary>
	/// The line's initial colors at the start and end
	/// </summary>
	public Color lineStartColor = Color.white;
	public Color lineEndColor = Color.white;

	/// <summary>
	/// Current colors; CleanLine resets them to the configured start and end colors and pushes them
	/// to the renderer.
	/// </summary>
	internal Color curStartColor = Color.white;
	internal Color curEndColor = Color.white;

	/// <summary>
	/// Stores points that were custom set by AddVert() / AddVertices() / SetVertices()
	/// </summary>
	protected List<Vector3> setPoints;

	/// <summary>
	/// Stores the final set of points that will be used to draw the line
	/// </summary>
	protected MemoryBuffer<Vector3> verticesBuffer;
	
	/// <summary>
	/// Read only in Awake, where the render type and radial segment count are fixed, so changing
	/// these later has no effect.
	/// </summary>
	public bool useTubeRenderer;
	public int tubeRadialSegments = 5; // only count if useTubeRenderer is true

	/// <summary>
	/// The base material that contains the main textuure to draw on the line. This is applied to the line object in the scene.
	/// </summary>
	public Material mat;

	/// <summary>
	/// The temp material copied from the mat that will be applied to the line. Temp material is needed since we manipulate the tiling scale.
	/// </summary>
	protected Material tempMat;
	
	/// <summary>
	/// Applied to the renderer in CleanLine; when false, non-random zigs also rotate zigStartAxis
	/// by this object's rotation.
	/// </summary>
	public bool useWorldSpace=true;
	/// <summary>
	/// Viewport-space distance (0 to 1 across the screen) below which DrawLine drops interior
	/// points; 0 disables the check.
	/// </summary>
	public float minScreenSpaceBetweenPoints;

	/// <summary>
	/// Zigs are points that are randomly scattered in the line to make the line look less smooth and straight
	/// </summary>
	public bool zigThenCurve = true;
	/// <summary>
	/// Zig count for the whole line; PlotLine turns it into zigPM = numZigs / totalLength, so each
	/// segment gets a share by length. Example: 10 zigs on a line of length 5 gives zigPM 2, so a
	/// segment of length 1.5 gets (int)3 zigs.
	/// </summary>
	public int numZigs;
	public bool zigRandom;
	/// <summary>
	/// Random mode only: scales a segment's zig count by its viewport length, clamped to
	/// [minZigScale, maxZigScale].
	/// </summary>
	public bool zigsScaleWithScreenSpace;
	public float minZigScale = 0.1f;
	public float maxZigScale = 1;
	/// <summary>
	/// Each zig point draws its own amplitude uniformly from [minZigAmp, maxZigAmp].
	/// </summary>
	public float minZigAmp;
	public float maxZigAmp;
	/// <summary>
	/// When set, the zig axis comes from the main camera's rotation, replacing the local-space
	/// rotation.
	/// </summary>
	public bool camRelativeZigAxis;
	/// <summary>
	/// Degrees: turnPerZig rotates each fork around the segment direction, and turnPerSecond
	/// advances startTurn over time.
	/// </summary>
	public float turnPerZig;
	public float turnPerSecond;
	/// <summary>
	/// Randomized to 0–360 degrees by CleanLine, so each run starts its zig pattern at a different
	/// angle.
	/// </summary>
	protected float startTurn;
	/// <summary>
	/// Used only by UpdateParticles, as the largest speed given to a placed particle.
	/// </summary>
	public float forkLength = 0.25f;
	public Vector3 zigStartAxis = new Vector3(0, 1, 0);
	/// <summary>
	/// Scales Time.time in the noise lookups, so higher values make random zigs shift faster.
	/// </summary>
	public float scatterSpeed = 1;

	/// <summary>
	/// Smoothing effect of the line.
	/// </summary>
	public int curvePoints;
	/// <summary>
	/// With NewCatmullRom, chooses the screen-space spline routine; otherwise bCurvePointsPerMeter
	/// is passed to the regular routine.
	/// </summary>
	public bool bCurvePointsScreenSpacePerUnit;
	public bool bCurvePointsPerMeter = true;
	public CurveType curveType;

	/// <summary>
	/// smoothFactor is the lerp amount toward the neighbors' midpoint in ApplyCurve; the smoothing
	/// only touches points whose two neighbors are closer than smoothPointBracketingRange, or every
	/// point when that range is 0 or less.
	/// </summary>
	public float smoothFactor;
	public float smoothPointBracketingRange;
	public bool isTrail;
	/// <summary>
	/// Trail settings: no points are kept before timer reaches trailDelay, and trailMinVel is a
	/// speed in units per second (0 or less records at any speed).
	/// </summary>
	public float trailDelay;
	public float trailMinVel;
	/// <summary>
	/// A new trail point is merged into the last one only while both the accumulated distance and
	/// the accumulated time stay under these limits.
	/// </summary>
	public float minTrailSegment = 0.05f;
	public float minTrailPeriod = 0.015f;
	/// <summary>
	/// Oldest trail points are dropped beyond this count or once they are older than maxTrailTime
	/// seconds.
	/// </summary>
	public int maxTrailPoints = 10;
	public float maxTrailTime = 1;
	/// <summary>
	/// Distance and time folded into the last trail point since a point was last added.
	/// </summary>
	protected float skippedTrailLength;
	protected float skippedTrailTime;
	/// <summary>
	/// Parallel to setPoints in trail mode: the Time.time at which each point was recorded.
	/// </summary>
	protected List<float> trailTimes;

	public bool isTracer;
	public float speed;
	public float minTracerLength = 0.5f;
	/// <summary>
	/// Largest distance UpdateTracer allows between the tracer's tail (startLoc) and head (endLoc).
	/// </summary>
	public float maxTracerLength = 0.015f;
	public Vector3 tracerAxis = Vector3.forward;
	internal Vector3 startLoc = Vector3.zero;
	internal Vector3 endLoc = Vector3.zero;
	/// <summary>
	/// Largest distance the tracer may travel from where it started; 0 or less turns the limit off
	/// in UpdateTracer.
	/// </summary>
	internal float maxTrace;

	public float scrollSpeed;
	public bool scrollU;

	public bool scrollV;
	protected Vector2 scrollOffset = Vector2.zero;

	public float animationFPS;
	public int animationStartFrame;
	public int animationTileX = 1;
	public int animationTileY = 1;
	public bool animationReverse;

	public bool bOnGround;
	/// <summary>
	/// fadeTime: seconds a paused trail takes to fade out, where 0 or less clears it at once.
	/// duration: seconds until Update cleans up and stops, where a negative value never stops.
	/// </summary>
	public float fadeTime;
	public float duration = -1;
	/// <summary>
	/// World length for one texture repeat; DrawLine multiplies the base x tiling by textureLength
	/// / totalLength.
	/// </summary>
	public float textureLength;

	/// <summary>
	/// Where HideParticles parks unused particles.
	/// </summary>
	protected Vector3 hiddenLoc = new Vector3(0, -2000, 0);
	/// <summary>
	/// Sum of segment lengths; measured in PlotLine and remeasured by ApplyZigs and DrawLine as
	/// they change the points.
	/// </summary>
	protected float totalLength;
	/// <summary>
	/// Seconds since Init; OnDisable sets it to -1.
	/// </summary>
	protected float timer;
	protected bool isDone;
	protected PerlinC noise;
	protected float oneOverZigs;
	protected float zigPM;
	protected Particle[] particles;

	public bool manageParticles;
	public bool particlesPreZigAndCurve = true;
	public bool particlesBetweenZigAndCurve;
	public bool particlesPostZigAndCurve;
	public int pointsPerParticle = 1;
	public AudioClip lineSound;
	public float lineVolume = 1;
	public float minPitch = 1;
	public float maxPitch = 1;
	public float minDistance = 5;
	public float maxDistance = 50;
	public bool loopingSound;

	private bool isFirstFrame = true;
	/// <summary>
	/// Vector3.zero is treated as "not yet set" by UpdateTrail.
	/// </summary>
	private Vector3 lastPos = Vector3.zero; //last position of the line object used for trails
	private Vector3 traceDir = Vector3.zero; //stores the direction of the trace effect.
	private Vector3 traceStart = Vector3.zero; //stores tracer line start position
	private bool initializedTrailTracer;
	/// <summary>
	/// When true, UpdateTrail treats the object as stopped, so the trail pauses and then fades or
	/// clears.
	/// </summary>
	internal bool forceTrailFade;

	private bool trailPaused;
	/// <summary>
	/// Grows on each trail update and resets to 0 whenever a point is recorded; it drives the fade.
	/// </summary>
	internal float trailPauseTime;
	/// <summary>
	/// Cleared by CleanLine so that the next UpdateTracer captures a new start and direction.
	/// </summary>
	private bool tracing;

	// Use this for initialization
	public void Awake() {
		// The child copies tag and layer and sits at zero local offset and rotation, so the
		// renderer moves with this object.
		if (gameObject != null) {
			lineChild = new GameObject("lineChild");
			lineChild.tag = gameObject.tag;
			lineChild.layer = gameObject.layer;

			lineChild.transform.parent = transform;
			lineChild.transform.localPosition = Vector3.zero;
			lineChild.transform.localRotation = Quaternion.identity;

			line = lineChild.AddComponent<LineRendererWrapper>();
			if ( useTubeRenderer ) {
				line.Initialize(LineRendererWrapper.LineRenderType.Tube);
				line.SetRadialSegmentCount(tubeRadialSegments);
			} else {
				line.Initialize(LineRendererWrapper.LineRenderType.Flat);
			}
			line.castShadows = false;
			line.receiveShadows = false;
		}
		// An AudioSource is added only when a clip is assigned; its pitch is randomized between
		// minPitch and maxPitch.
		if ((lineSound != null) && (lineChild.GetComponent<AudioSource>() == null)) 
		{
			lineChild.AddComponent<AudioSource>() ;
		}
		if (lineSound != null && lineChild.GetComponent<AudioSource>() != null) {
			lineChild.GetComponent<AudioSource>().clip = lineSound;
			lineChild.GetComponent<AudioSource>().volume = lineVolume;
			lineChild.GetComponent<AudioSource>().pitch = UnityEngine.Random.Range(minPitch, maxPitch);
			lineChild.GetComponent<AudioSource>().rolloffMode = AudioRolloffMode.Linear;
			lineChild.GetComponent<AudioSource>().minDistance = minDistance;
			lineChild.GetComponent<AudioSource>().maxDistance = maxDistance;
			if (loopingSound) {
				lineChild.GetComponent<AudioSource>().loop = true;
			}
		}

		setPoints = new List<Vector3>();
		verticesBuffer = new MemoryBuffer<Vector3>(100);
		trailTimes = new List<float>();
		// Builds a copy from mat, or from the renderer's own material, so that tiling and offset
		// changes stay on this instance; OnDestroy frees it.
		if ((line != null) && (mat == null)) {
			tempMat = new Material(line.material);
		} else if ((line != null) && (mat != null)) {
			tempMat = new Material(mat);
		}
		line.material = tempMat;
		if (tempMat != null) {
			matBaseScale = tempMat.mainTextureScale;
		}
		if (numZigs > 0) {
			oneOverZigs = 1f / numZigs;
		} else {
			oneOverZigs = 0f;
		}
		// PlotLine recomputes zigPM each frame from the measured length, so this value matters
		// only before the first plot.
		if (totalLength != 0) {
			zigPM = numZigs / totalLength;
		} else {
			zigPM = 0;
		}

		// The child stays hidden until DrawLine has something to show.
		if( lineChild != null ) {
			lineChild.SetActive(false);
		}
	}

	public void Init() {
		isDone = false;
		timer = 0f;
		isFirstFrame = true;
		CleanLine();
	}

	public void Update() {

		if (isDone) {
			return;
		}

		timer += Time.deltaTime;
		// The duration check comes before the renderer check, so timed effects still clean up and
		// stop.
		if (duration >= 0 && timer >= duration) {
			isDone = true;
			CleanLine();
			return;
		}

		if (line == null) {
			return;
		}

		if (isTrail) {
			// Trail-plus-tracer mode moves the transform itself along traceDir, and UpdateTrail
			// then records the positions it passes through.
			if (isTracer) {
				//custom trace code for lightning projectiles
				if (!initializedTrailTracer) {
					traceDir = transform.rotation * tracerAxis.normalized;
					traceStart = transform.position;
					initializedTrailTracer = true;
				} else {
					// Measured before this frame's move, so the maxTrace clamps compare the
					// previous position.
					Vector3 curTracerLength = transform.position - traceStart;
					if (isFirstFrame) {
						//for this frame, advance by half the trailing length. makes it look better
						transform.position += traceDir * (maxTracerLength / 2f);
						isFirstFrame = false;
						if (curTracerLength.magnitude > maxTrace) {
							transform.position = traceStart + traceDir * (maxTrace / 2f);
						}
					} else {
						transform.position += traceDir * speed * Time.deltaTime;
					}
					// Keeps the object no farther than maxTrace from where the trace started.
					if (curTracerLength.magnitude > maxTrace) {
				
						transform.position = traceStart + traceDir * maxTrace;
					}
				}
			}
			UpdateTrail();
		} else if (isTracer) {
			UpdateTracer();
		}
		// Width and material are reapplied every frame so that changes to the fields show up
		// immediately.
		line.SetWidth(lineStartWidth, lineEndWidth);
		line.material = tempMat;

		PlotLine();
	}
	
	/// <summary>
	/// Stops emission, parks every particle at hiddenLoc with zero energy, and writes the array
	/// back, because edits reach the emitter only through the setter.
	/// </summary>
	public void HideParticles() {
		if (!manageParticles) {
			return;
		}
		if (GetComponent<ParticleEmitter>() == null) {
			return;
		}
		GetComponent<ParticleEmitter>().emit = false;
		particles = GetComponent<ParticleEmitter>().particles;
		if (particles != null) {
			for (int i = 0; i < particles.Length; i++) {
				particles[i].position = hiddenLoc;
				particles[i].energy = 0;
			}
			GetComponent<ParticleEmitter>().particles = particles;
		}
	}

	/// <summary>
	/// Resets the effect to an empty, hidden state: it clears the points, trail times and buffer,
	/// hides particles, restores colors, drops tracer state, picks a new startTurn and stops any
	/// playing sound.
	/// </summary>
	public void CleanLine() {
		if (setPoints != null) {
			setPoints.Clear();
		}
		if (trailTimes != null) {
			trailTimes.Clear();
		}
		if (verticesBuffer != null) {
			verticesBuffer.Clear();
		}
		HideParticles();
		
		curStartColor = lineStartColor;
		curEndColor = lineEndColor;
		if (line) {
			line.SetVertexCount(0);
			line.enabled = false;
			line.SetWidth(lineStartWidth, lineEndWidth);
			line.SetColors(curStartColor, curEndColor);
			line.useWorldSpace = useWorldSpace;
		}
		
		tracing = false;
		traceDir = Vector3.forward;
		startLoc = Vector3.zero;
		endLoc = Vector3.zero;

		startTurn = UnityEngine.Random.Range(0f, 360f);
		if( lineChild != null ) {
			lineChild.SetActive(false);
			if (lineChild.GetComponent<AudioSource>() != null && lineChild.GetComponent<AudioSource>().isPlaying) {
				lineChild.GetComponent<AudioSource>().Stop();
				// The pitch is re-rolled so that the next play sounds different.
				lineChild.GetComponent<AudioSource>().pitch = UnityEngine.Random.Range(minPitch, maxPitch);
			}
		}
	}

	/// <summary>
	/// Returns false and leaves the renderer untouched when there are fewer than two points, or
	/// when all points coincide (total length 0).
	/// </summary>
	public bool PlotLine() {
		if (line == null) {
			return false;
		}
		if (verticesBuffer == null) {
			return false;
		}

		totalLength = 0;

		verticesBuffer.StartBufferWrite();
		// setPoints take priority once they hold two or more points; otherwise fixedPoints are
		// used, each multiplied by fixedPointScalar (for example, (1,0,0) with scalar 2 becomes
		// (2,0,0)).
		if (setPoints != null && setPoints.Count >= 2) {
			for (int i = 0; i < setPoints.Count; i++) {
				verticesBuffer.Add(setPoints[i]);
			}
		} else if (fixedPoints != null && fixedPoints.Length >= 2) {
			for (int i = 0; i < fixedPoints.Length; i++) {
				verticesBuffer.Add(fixedPoints[i] * fixedPointScalar);
			}
		}
		int verticesCount = verticesBuffer.EndBufferWrite();

		if (verticesBuffer == null || verticesCount < 2) {
			return false;
		}
		for (int i = 0; i < verticesCount; i++)	 {
			if (i > 0) {
				totalLength +=(verticesBuffer[i]-verticesBuffer[i-1]).magnitude;
			}
		}

		if (totalLength <= 0) {
			return false;
		}

		zigPM = numZigs / totalLength;

		// The particle stages can be combined; each call repositions every particle from the
		// current buffer, so the last enabled stage decides where they end up.
		if (particlesPreZigAndCurve) {
			UpdateParticles();
		}
		if (zigThenCurve) {
			ApplyZigs();

			if (particlesBetweenZigAndCurve) {
				UpdateParticles();
			}

			ApplyCurve();
		} else {
			ApplyCurve();

			if (particlesBetweenZigAndCurve) {
				UpdateParticles();
			}
			ApplyZigs();
		}

		if (particlesPostZigAndCurve) {
			UpdateParticles();
		}

		if (verticesBuffer == null || verticesBuffer.Count < 2) {
			return false;
		}

		DrawLine();
		return true;
	}

	/// <summary>
	/// Replaces each segment with zig points built in the shared tempBuffer, then copies them back
	/// and appends the original last point. totalLength is remeasured over the segments before
	/// zigging.
	/// </summary>
	public void ApplyZigs() {
		if (numZigs <= 0 || totalLength <= 0f)
			return;
		if (verticesBuffer == null || verticesBuffer.Count < 2) {
			return;
		}

		tempBuffer.StartBufferWrite();
		if (zigRandom) {
			if (noise == null) {
				noise = new PerlinC();
			}
			if (noise == null) {
				return;
			}
			// Each axis samples noise with its own time multiplier, scaled by scatterSpeed.
			float timeTweak = Time.time * scatterSpeed * 0.1365143f;
			float timeTweak2 = Time.time * scatterSpeed * 1.21688f;
			float timeTweak3 = Time.time * scatterSpeed * 2.5564f;

			totalLength = 0;
			
			for (int i = 0; i < verticesBuffer.Count - 1; i++) {
				float segLen = (verticesBuffer[i + 1] - verticesBuffer[i]).magnitude;
				totalLength+= segLen;
				float curNumZigs = (zigPM * segLen);

				if (zigsScaleWithScreenSpace) {
					Vector3 scrPos = Camera.main.WorldToViewportPoint(verticesBuffer[i]);
					scrPos.z = 0;
					Vector3 scrPosNext = Camera.main.WorldToViewportPoint(verticesBuffer[i + 1]);
					scrPosNext.z = 0;
					Vector3 diff = scrPosNext - scrPos;
					curNumZigs *= Mathf.Clamp(diff.magnitude, minZigScale, maxZigScale);
				}

				// Random mode places at least one point per segment: for example, 2.7 zigs
				// truncates to 2 at fractions 0 and 0.5.
				int normalizedZigs = (int)Mathf.Max(1, curNumZigs);
				oneOverZigs = 1f / normalizedZigs;
				for (int zigCounter = 0; zigCounter < normalizedZigs; zigCounter++) {
					float curZigAmp = UnityEngine.Random.Range(minZigAmp, maxZigAmp);
					
					Vector3 lerpPoint = Vector3.Lerp(verticesBuffer[i], verticesBuffer[i + 1], oneOverZigs * zigCounter);
					Vector3 offset = new Vector3(noise.Noise(timeTweak + lerpPoint.x, timeTweak + lerpPoint.y, timeTweak + lerpPoint.z), noise.Noise(timeTweak2 + lerpPoint.x, timeTweak2 + lerpPoint.y, timeTweak2 + lerpPoint.z), noise.Noise(timeTweak3 + lerpPoint.x, timeTweak3 + lerpPoint.y, timeTweak3 + lerpPoint.z));
					// The offset grows with the fraction along the segment, so the first point
					// (fraction 0) stays exactly on the source vertex.
					lerpPoint += (offset * curZigAmp * (zigCounter * oneOverZigs));
					tempBuffer.Add(lerpPoint);
				}
			}
		} else {
			totalLength = 0;

			Vector3 zigAxis = zigStartAxis;
			if (!useWorldSpace) {
				zigAxis = transform.rotation * zigAxis;
			}
			if (camRelativeZigAxis && Camera.main.transform != null) {
				zigAxis = Camera.main.transform.rotation * zigStartAxis;
			}
			// startTurn builds up over frames, so the zig pattern rotates around each segment
			// direction.
			startTurn += Time.deltaTime * turnPerSecond;

			Vector3 segmentDir = verticesBuffer[1] - verticesBuffer[0];
			zigAxis = Quaternion.AngleAxis(startTurn, segmentDir.normalized) * zigAxis;

			float perZigTurn = startTurn;
			Vector3 lastForkDir = zigAxis;
			for (int i = 0; i < verticesBuffer.Count - 1; i++) {
				segmentDir = verticesBuffer[i + 1] - verticesBuffer[i];
				float segLen = segmentDir.magnitude;
				totalLength += segLen;
				// Segments too short for even one zig keep only their start vertex.
				int normalizedZigs = (int)(zigPM * segLen);
				if (normalizedZigs == 0) {
					tempBuffer.Add(verticesBuffer[i]);
				} else {
					zigAxis = zigStartAxis;
					if (!useWorldSpace) {
						zigAxis = transform.rotation * zigAxis;
					}
					if (camRelativeZigAxis && Camera.main.transform != null) {
						zigAxis = Camera.main.transform.rotation * zigStartAxis;
					}
					zigAxis = Quaternion.AngleAxis(perZigTurn, segmentDir.normalized) * zigAxis;
					lastForkDir = zigAxis;

					oneOverZigs = 1f / normalizedZigs;

					for (int zigCounter = 0; zigCounter < normalizedZigs; zigCounter++) {
						float curZigAmp = UnityEngine.Random.Range(minZigAmp, maxZigAmp);
						Vector3 lerpPoint = Vector3.Lerp(verticesBuffer[i], verticesBuffer[i + 1], oneOverZigs * zigCounter);

						// Each zig flips the previous direction, so the points alternate sides of
						// the segment, and turnPerZig adds a twist.
						Vector3 forkDir = -lastForkDir;
						if (turnPerZig != 0) {
							forkDir = Quaternion.AngleAxis(turnPerZig, segmentDir.normalized) * forkDir;
						}

						perZigTurn += turnPerZig;
						lerpPoint += (forkDir * curZigAmp);
						tempBuffer.Add(lerpPoint);
						lastForkDir = forkDir;
					}
				}
			}
		}

		int tempCount = tempBuffer.EndBufferWrite();
		// With fewer than two zig points, verticesBuffer is left unchanged.
		if (tempCount < 2) {
			return;
		}

		// The last point is saved before the rewrite because zig points never include a segment's
		// end vertex.
		Vector3 lastPoint = verticesBuffer[verticesBuffer.Count - 1];
		verticesBuffer.StartBufferWrite();
		MemoryBuffer<Vector3>.Copy(tempBuffer, verticesBuffer);
		verticesBuffer.Add(lastPoint);
		verticesBuffer.EndBufferWrite();
	}

	/// <summary>
	/// Resamples verticesBuffer through the SplineUtility routine chosen by curveType, optionally
	/// smooths the result, and writes it back.
	/// </summary>
	public void ApplyCurve() {
		if (curvePoints <= 0 || totalLength <= 0f)
			return;
		if (verticesBuffer == null || verticesBuffer.Count < 2) {
			return;
		}

		Vector3[] curvedPoints = null;
		int resultLength = 0;
		switch (curveType) {
			case CurveType.NewCatmullRom:
				if (bCurvePointsScreenSpacePerUnit) {
					curvedPoints = SplineUtility.NewCatmullRomScreenSpace(verticesBuffer.GetBufferData(), verticesBuffer.Count, curvePoints, false, out resultLength);
				} else {
					curvedPoints = SplineUtility.NewCatmullRom(verticesBuffer.GetBufferData(), verticesBuffer.Count, curvePoints, false, bCurvePointsPerMeter, out resultLength);
				}
				break;
			case CurveType.NewBezier:
				curvedPoints = SplineUtility.NewBezier(SplineUtility.EaseInQuad, verticesBuffer.GetBufferData(), verticesBuffer.Count, curvePoints, out resultLength);
				break;
		}

		// A spline result that is null or shorter than two points leaves the buffer as it was.
		if (curvedPoints == null || resultLength < 2) {
			return;
		}

		if (smoothFactor > 0f && resultLength > 3) {
			// Works in place, so a point moved at step i becomes the left neighbor at step i+1.
			// Example: (0,0),(1,2),(2,0) with factor 0.5 gives midpoint (1,0), and the middle
			// point moves to (1,1).
			for (int i = 0; i < resultLength - 2; i++) {
				Vector3 diff = curvedPoints[i + 2] - curvedPoints[i];
				if (smoothPointBracketingRange <= 0f || diff.magnitude < smoothPointBracketingRange) {
					Vector3 midPoint = curvedPoints[i] + (diff / 2f);
					curvedPoints[i + 1] = Vector3.Lerp(curvedPoints[i + 1], midPoint, smoothFactor);
				}
			}
		}

		verticesBuffer.StartBufferWrite();
		for (int i = 0; i < resultLength; i++) {
			verticesBuffer.Add(curvedPoints[i]);
		}
		verticesBuffer.EndBufferWrite();
	}

	public void UpdateParticles() {
		if (!manageParticles) {
			return;
		}
		if (GetComponent<ParticleEmitter>() == null) {
			return;
		}
		if (verticesBuffer == null) {
			return;
		}
		if (verticesBuffer.Count <= 0) {
			return;
		}
		if (pointsPerParticle <= 0) {
			return;
		}

		// Emits only when there are too few particles for Count / pointsPerParticle (10 vertices
		// with 3 per particle asks for 3); surplus particles stay hidden.
		int curParticleCount = 0;
		GetComponent<ParticleEmitter>().emit = false;
		particles = GetComponent<ParticleEmitter>().particles;
		if (particles != null) {
			curParticleCount = particles.Length;
		}
		int numParticles = (verticesBuffer.Count / pointsPerParticle) - curParticleCount;
		if (numParticles > 0) {
			GetComponent<ParticleEmitter>().Emit(numParticles);
		}

		particles = GetComponent<ParticleEmitter>().particles;
		if (particles == null) {
			return;
		}
		if (particles.Length <= 0) {
			return;
		}
		
		// Hides every particle first, then places one at vertex 0 and at every
		// pointsPerParticle-th vertex after it (with 3: vertices 0, 3, 6).
		HideParticles();
		int pIndex = 0;
		int plotCounter = 0;
		for (int i = 0; i < verticesBuffer.Count; i++) {
			Vector3 diff = Vector3.zero;
			if (i > 0) {
				diff = verticesBuffer[i] - verticesBuffer[i - 1];
			}
			if (particles != null && particles.Length > 0 && pIndex < particles.Length) {
				if (i == 0 || (pointsPerParticle > 0 && plotCounter >= (pointsPerParticle - 1))) {
					particles[pIndex].position = verticesBuffer[i];
					// Each particle drifts back along its incoming segment at a random speed up to
					// forkLength; the particle at vertex 0 gets zero velocity.
					particles[pIndex].velocity = -diff.normalized * (forkLength * UnityEngine.Random.value);
					particles[pIndex].energy = 1;
					pIndex++;
					plotCounter = 0;
				} else {
					plotCounter++;
				}
			}
		}
		if (particles != null) {
			GetComponent<ParticleEmitter>().particles = particles;
		}
	}

	/// <summary>
	/// Uploads verticesBuffer to the renderer, sets texture tiling, scroll and animation, then
	/// shows the child and starts the sound if it is not already playing.
	/// </summary>
	public void DrawLine() {
		if (line == null) {
			return;
		}
		if (verticesBuffer == null) {
			return;
		}
		if (verticesBuffer.Count < 2) {
			return;
		}

		if (totalLength <= 0) {
			return;
		}

		// Walks the interior points and removes any whose viewport position is closer than the
		// limit to the last kept point; the first and last points are always kept, and totalLength
		// is remeasured over the kept points.
		if (minScreenSpaceBetweenPoints > 0f) {
			totalLength = 0;
			Vector3 lastLoc = verticesBuffer[0];
			Vector3 scrLoc = Camera.main.WorldToViewportPoint(verticesBuffer[0]);
			scrLoc.z = 0;
			for (int i = 1; i < verticesBuffer.Count - 1; i++) {
				Vector3 newLoc = verticesBuffer[i];
				Vector3 newScrLoc = Camera.main.WorldToViewportPoint(verticesBuffer[i]);
				newScrLoc.z = 0;
				if ((newScrLoc - scrLoc).magnitude < minScreenSpaceBetweenPoints) {
					verticesBuffer.RemoveAt(i);
					i--;
					continue;
				}
				totalLength += (newLoc - lastLoc).magnitude;
				lastLoc = newLoc;
				scrLoc = newScrLoc;
			}
			totalLength += (verticesBuffer[verticesBuffer.Count - 1] - lastLoc).magnitude;
		}

		line.SetVertexCount(verticesBuffer.Count);
		for (int i = 0; i < verticesBuffer.Count; i++) {
			line.SetPosition(i, verticesBuffer[i]);
		}

		matScale = matBaseScale;
		if (tempMat != null && textureLength > 0f && totalLength > 0f)
		{
			float sizeTweak = textureLength / totalLength;
			matScale.x *= sizeTweak;
			tempMat.mainTextureScale = matScale;
		} else if (tempMat != null) {
			tempMat.mainTextureScale = matScale;
		}

		// AnimateTexture runs after ScrollTexture and sets the same _MainTex offset, so while
		// animation is active it replaces the scroll offset.
		ScrollTexture();
		AnimateTexture();
		
		line.enabled = true;
		if( lineChild && !lineChild.activeSelf ) {
			lineChild.SetActive( true );
		}
		if ((lineSound != null) && (lineChild.GetComponent<AudioSource>() != null) && (!lineChild.GetComponent<AudioSource>().isPlaying)) {
			SoundManager.PlayAudioSource(lineChild.GetComponent<AudioSource>());
		}
	}

	/// <summary>
	/// Replaces the custom points; two or more of them take priority over fixedPoints in PlotLine.
	/// Trail and tracer updates rewrite setPoints themselves.
	/// </summary>
	public void SetVertices(Vector3[] verts) {
		if (verts == null || setPoints == null) {
			return;
		}
		setPoints.Clear();
		AddVertices(verts);
	}

	public void AddVertices(Vector3[] verts) {
		if (verts == null || setPoints == null) {
			return;
		}
		for (int i = 0; i < verts.Length; i++) {
			setPoints.Add(verts[i]);
		}
	}

	public void AddVert(Vector3 vert) {
		if (setPoints == null) {
			return;
		}
		setPoints.Add(vert);
	}

	public void ClearVertices() {
		if (setPoints == null) {
			return;
		}
		setPoints.Clear();
	}

	public void UpdateTrail() {
		if (line == null) {
			return;
		}

		if (setPoints == null) {
			return;
		}
		if (trailTimes == null) {
			return;
		}

		if (timer < trailDelay) {
			setPoints.Clear();
			trailTimes.Clear();
			return;
		}

		trailPauseTime += Time.deltaTime;

		// Keeps the two lists parallel: if points were added from outside (for example, through
		// AddVert), both lists are cleared.
		if (setPoints.Count != trailTimes.Count) {
			setPoints.Clear();
			trailTimes.Clear();
		}

		if (lastPos == Vector3.zero) {
			lastPos = transform.position;
		}
		Vector3 curVel = (transform.position - lastPos);
		// Records a point unless a fade is forced and, when trailMinVel is above 0, only at or
		// above that speed. Example: moving 0.05 in 0.02 s is 2.5 units/s, which passes a
		// trailMinVel of 2.
		if (!forceTrailFade && (trailMinVel <= 0f || (curVel.magnitude >= 0f && (Time.deltaTime > 0f) && ((curVel.magnitude / Time.deltaTime) >= trailMinVel)))) {
			// Moving again after a pause starts a fresh trail and restores full alpha.
			if (trailPaused) {
				trailPaused = false;
				setPoints.Clear();
				trailTimes.Clear();
				if (fadeTime > 0f)
				{ 
					SetAlphaScale(1f);
				}
			}
			if (setPoints.Count > 1 && trailTimes.Count > 1) {
				Vector3 curVec = transform.position - setPoints[Mathf.Max(0, setPoints.Count - 1)];
				// Below both limits, the last point is moved instead of a new one being added; the
				// skipped distance and time keep adding up, so a run of short frames still adds a
				// point in the end.
				if ((curVec.magnitude + skippedTrailLength) < minTrailSegment && (Time.deltaTime + skippedTrailTime) < minTrailPeriod) {
					setPoints[Mathf.Max(0, setPoints.Count - 1)] = transform.position;
					trailTimes[Mathf.Max(0, trailTimes.Count - 1)] = Time.time;
					skippedTrailLength += curVec.magnitude;
					skippedTrailTime += Time.deltaTime;
				} else {
					setPoints.Add(transform.position);
					trailTimes.Add(Time.time);
					skippedTrailLength = 0;
					skippedTrailTime = 0;
				}
			} else {
				setPoints.Add(transform.position);
				trailTimes.Add(Time.time);
				skippedTrailLength = 0;
				skippedTrailTime = 0;
			}
			trailPauseTime = 0;
		} else {
			trailPaused = true;
			// With no fade time set, a paused trail disappears at once.
			if (fadeTime <= 0 && setPoints != null) {
				setPoints.Clear();
				trailTimes.Clear();
			}
		}
		if ( fadeTime > 0 && trailPaused && trailPauseTime > 0f ) {
			// Alpha falls linearly with time paused: fadeTime 0.5 and 0.2 s paused gives 1 - 0.4 =
			// 0.6.
			float curTransparency = 1f-Mathf.Clamp01(trailPauseTime / fadeTime);
			SetAlphaScale(curTransparency);
		}
		// Trims the oldest points first, by count and then by age, keeping both lists aligned.
		while (setPoints.Count > maxTrailPoints) {
			setPoints.RemoveAt(0);
			trailTimes.RemoveAt(0);
		}
		while (trailTimes.Count > 0 && Time.time - trailTimes[0] > maxTrailTime) {
			setPoints.RemoveAt(0);
			trailTimes.RemoveAt(0);
		}
		lastPos = transform.position;
	}

	//steps needed for a tracer
	//1) for downward tracer, attach so that x axis is straight down and you have desired look without movement
	//2) set angle to zero
	//3) then set tracerAxis for straight down
	//4) player can still adjust angle though

	/// <summary>
	/// Method to update tracer type lines. Used to line projectiles
	/// </summary>
	public void UpdateTracer() {
		if (line == null) {
			return;
		}

		if (timer < trailDelay) {
			setPoints.Clear();
			return;
		}

		// The direction and origin are captured from the current rotation and position on the
		// first call after CleanLine.
		if (!tracing) {
			traceDir = transform.rotation * tracerAxis.normalized;
			traceStart = transform.position;
			startLoc = traceStart;
			endLoc = traceStart;
			tracing = true;
		}

		endLoc += traceDir * speed * Time.deltaTime;

		// Pulls the tail along so the line is never longer than maxTracerLength. Example: speed 10
		// and length 1 gives head at 2 and tail at 1 after 0.2 s.
		Vector3 curPos = startLoc - endLoc;
		if (curPos.magnitude > maxTracerLength) {
			startLoc = endLoc + curPos.normalized * maxTracerLength;
		}
		setPoints.Clear();

		bool stopTrace = false;
		Vector3 cEnd = endLoc;
		// The drawn head stops at maxTrace while the tail keeps moving, so the line shrinks; once
		// the tail passes maxTrace, the effect ends and cleans up.
		if (maxTrace > 0) {
			if ((startLoc - traceStart).magnitude > maxTrace) {
				stopTrace = true;
			} else if ((endLoc - traceStart).magnitude > maxTrace) {
				cEnd = traceStart + traceDir * maxTrace;
			}
		}

		if (!stopTrace) {
			setPoints.Add(startLoc);
			setPoints.Add(cEnd);
		} else {
			isDone = true;
			CleanLine();
		}
	}

	public void OnEnable() {
		isDone = false;
		timer = 0;
		Init();
	}

	public void OnDisable() {
		isDone = true;
		timer = -1;
		CleanLine();
	}

	/// <summary>
	/// The runtime material copy is destroyed here; otherwise it would outlive this component.
	/// </summary>
	private void OnDestroy() {
		if (tempMat != null) {
			Destroy(tempMat);
			tempMat = null;
		}
	}
	
	public void ScrollTexture() {
		if (line == null || scrollSpeed == 0f || (!scrollU && !scrollV)) {
			return;
		}
		// Offset is the fractional part of Time.time * scrollSpeed: speed 0.5 at time 3.4 gives
		// 0.7. With a negative speed the value lies in (-1, 0].
		float curOffset = (Time.time * scrollSpeed) % 1f;
		if (scrollU) {
			scrollOffset.x = curOffset;
		} else {
			scrollOffset.x = 0;
		}
		if (scrollV) {
			scrollOffset.y = curOffset;
		} else {
			scrollOffset.y = 0;
		}
		line.material.SetTextureOffset("_MainTex", scrollOffset);
	}

	public void AnimateTexture() {
		if (line == null || animationFPS <= 0 || animationTileX <= 0 || animationTileY <= 0) {
			return;
		}
		// Frame = floor(Time.time * fps) wrapped to the tile count; reverse maps f to tiles - f,
		// then the start frame is added and the result wrapped and clamped. Example: 4x2 tiles, 10
		// fps, time 1.25 gives frame 12 % 8 = 4, so u 0, v 1, scale (0.25, 0.5) and offset (0, 0).
		int animFrame = Mathf.FloorToInt(Time.time * animationFPS);
		animFrame = animFrame % (animationTileX * animationTileY);
		if (animationReverse) {
			animFrame = animationTileX*animationTileY-animFrame;
		}
		animFrame = (animFrame + animationStartFrame) % (animationTileX * animationTileY);
		animFrame = Mathf.Max(0, Mathf.Min((animationTileX * animationTileY)-1, animFrame));
		Vector2 size = new Vector2(1f / animationTileX, 1f / animationTileY);
		int uIndex = animFrame % animationTileX;
		int vIndex = animFrame / animationTileX;
		Vector2 frameOffset = new Vector2(uIndex * size.x, 1f-size.y - vIndex * size.y);//needs an "inverse" Y offset because the texture is flipped

		line.material.SetTextureOffset("_MainTex", frameOffset);
		line.material.SetTextureScale("_MainTex", size);
	}
	
	public void SetAlphaScale(float scale) {
		if ( line == null ) {
			return;
		}
		// Hands the scale to the wrapper together with the configured start and end colors.
		line.ScaleAlpha(scale,lineStartColor,lineEndColor);
	}

	/// <summary>
	/// One buffer shared by every LineEffect; ApplyZigs fills it and copies it out within a single
	/// call.
	/// </summary>
	protected static MemoryBuffer<Vector3> tempBuffer = new MemoryBuffer<Vector3>(100);

	/// <summary>
	/// Selects the SplineUtility routine that ApplyCurve uses.
	/// </summary>
	public enum CurveType
	{
		NewCatmullRom,
		NewBezier
	}
}
