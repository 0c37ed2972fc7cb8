/*
 * Animates a soft, wobbling circular mesh for a bubble and maps it onto a sprite-sheet of eye
 * animation cells. init builds a fan mesh of a centre vertex plus mVerticesNum rim vertices and
 * must run before Update does anything. Each frame Update rebuilds per-vertex forces (touch
 * impulse, friction, surface pull, reaction to the object's movement), integrates them into
 * velocities and positions, and refreshes UVs when the eye pattern changes. The collision
 * callbacks only record clamped positions in mPushedVertices and mIsPushed; the next Update pins
 * those vertices there and clears the flags. The static default shapes are shared by every
 * instance.
 */
using UnityEngine;


namespace callevan {
public class BubbleRenderer : MonoBehaviour {
	public const int mVerticesNum = 20; // 頂点数（中心は除く）
	const float mRotRangeMin = -45.0f;
	const float mRotRangeMax = 45.0f;

	/// <summary>
	/// Breathing amplitude: the rest radius swings by ±2%, and with a timer speed of PI per second
	/// over a 2*PI cycle the period is 2 seconds.
	/// </summary>
	const float mWaitSizeRate = 0.02f;
	const float mWaitSizeTimerSpeed = Mathf.PI;
	const float mBubblePosZ = 0.0f;

	/// <summary>
	/// Per-frame gains: the 1/deltaTime scaling cancels the deltaTime in updatePositions, so each
	/// gain is a fraction applied once per frame whatever the frame rate.
	/// </summary>
	const float mFloorFriction = 1.5f;
	const float mSurfaceTension = 0.75f;
	const float mNearVerticesTension = 2.0f;
	const float mDecreaseRate = 0.1f;
	const float mTouchedPower = 0.5f;
	const float mTouchedPowerTime = 0.1f;
	/// <summary>
	/// Counts down in Update; while it is non-negative every rim vertex gets an outward impulse.
	/// </summary>
	float mTouchedTime = 0.0f;
	/// <summary>
	/// Resolved from layer names on the first init and shared by all instances; -1 means not yet
	/// looked up.
	/// </summary>
	static int mBubbleLayer = -1;
	static int mWallLayer = -1;

	int mLevel = 0;
	float mWaitSizeTimer = 0.0f;
	float mRadius = 0.0f;

	/// <summary>
	/// Sets up the mesh and physics arrays; Update returns early until this has run because it
	/// tests mTensions for null.
	/// </summary>
	public void init(){
		mRadius = GetComponent<Bubble>().getScale(0);
		mMesh = new Mesh();
		// Index 0 is the fixed centre, indices 1..mVerticesNum the rim; all start at zero, so the
		// bubble grows out from its centre.
		mVertices = new Vector3[mVerticesNum + 1];
		mPushedVertices = new Vector3[mVerticesNum + 1];
		mIsPushed = new bool[mVerticesNum + 1];

		//UVの初期化
		mUV = new Vector2[mVerticesNum + 1];

		//ディフォルトUV
		if( mDefaultUV == null ){
			// Unit circle with vertex i+1 at angle 2*PI*i/mVerticesNum from +y, counter-clockwise
			// (x = -sin), the same layout as mNormal and mDefaultPos.
			mDefaultUV = new Vector2[mVerticesNum + 1];
			mDefaultUV[0] = Vector2.zero;

			for(int i = 0; i < mVerticesNum; ++i){
				float angle = (2.0f * Mathf.PI) * ((float)i / mVerticesNum);
				float x = -Mathf.Sin(angle);
				float y = Mathf.Cos(angle);
				mDefaultUV[i+1] = new Vector2(x,y);
			}
		}
		
		mVertices[0] = Vector3.zero;
		// Random tilt of the eye texture within ±45 degrees.
		mRotAngle = Random.Range(-Mathf.PI/4.0f,Mathf.PI/4.0f);
		for(int i = 0; i <= mVerticesNum; ++i){
			mPushedVertices[i] = Vector3.zero;
			mIsPushed[i] = false;
		}
		// One triangle (centre, next, current) per rim segment.
		int[] mTriangles = new int[mVerticesNum*3];
		for(int i=0; i<mVerticesNum; ++i){
			mTriangles[i*3+0] = 0;
			mTriangles[i*3+1] = i+2;
			mTriangles[i*3+2] = i+1;
		}
		// The last triangle would name vertex mVerticesNum+1; with 20 vertices its second index
		// sits at 19*3+1 = 58 and is wrapped back to vertex 1 to close the fan.
		mTriangles[58]  = 1;
		
		mMesh.vertices = mVertices;
		mMesh.triangles = mTriangles;
		mMesh.RecalculateNormals();
		mMesh.RecalculateBounds();
		GetComponent<MeshFilter>().mesh = mMesh;
		GetComponent<MeshFilter>().mesh.name = "myMesh";
		// Reads the mesh back from the filter so later vertex and UV writes go to the mesh
		// actually rendered.
		mMesh = GetComponent<MeshFilter>().mesh;

		//法線
		if( mNormal == null ){
			mNormal = new Vector3[mVerticesNum + 1];
			mNormal[0] = Vector3.zero;

			for(int i = 0; i < mVerticesNum; ++i){
				float angle = (2.0f * Mathf.PI) * ((float)i / mVerticesNum);
				float x = -Mathf.Sin(angle);
				float y = Mathf.Cos(angle);
				mNormal[i+1] = new Vector3(x,y,0);
			}
		}
		
		//分割点の配置
		if( mDefaultPos == null ){
			// Built once with the radius of whichever instance initialises first, then shared by
			// all instances.
			mDefaultPos = new Vector3[mVerticesNum + 1];
			mDefaultPos[0] = Vector3.zero;
			for(int i = 0; i < mVerticesNum; ++i){
				float angle = (2.0f * Mathf.PI) * ((float)i / mVerticesNum);
				float x = -Mathf.Sin(angle);
				float y = Mathf.Cos(angle);
				mDefaultPos[i+1] = new Vector3(mRadius*x,mRadius*y,0);
			}
		}
		
		//分割点の差分
		if( mDefaultPosDiff == null ){
			// Rest offset of each rim vertex from the midpoint of its two neighbours, with
			// wrap-around at both ends; updateTensionsBySurface uses it to keep the outline
			// smooth.
			mDefaultPosDiff = new Vector3[mVerticesNum + 1];
			mDefaultPosDiff[0] = Vector3.zero;
			for(int i = 1; i <= mVerticesNum; ++i){
				int previousVertexNumber = i-1 < 1 ? mVerticesNum : i-1;
				int nextVertexNumber 	 = i+1 > mVerticesNum ? 1 : i+1;
				mDefaultPosDiff[i] = mDefaultPos[i] - 0.5f * (mDefaultPos[previousVertexNumber] + mDefaultPos[nextVertexNumber]);
			}
		}
		
		mTensions = new Vector2[mVerticesNum+1];
		mVelocitys = new Vector2[mVerticesNum+1];

		//初期速度
		for(int i = 0; i < mVerticesNum; ++i){
			// Outward start speed of 1 along each normal; combined with all vertices starting at
			// the centre, this makes a new bubble pop open.
			mVelocitys[i+1] = 1.0f * mNormal[i+1];
		}
		mLastPos = transform.position;
		
		//Layerチェック
		if(mBubbleLayer < 0){
			mBubbleLayer = LayerMask.NameToLayer("Bubble");
		}
		if( mWallLayer < 0 ){
			mWallLayer = LayerMask.NameToLayer("Wall");
		}

		// Picks the eye animation for the current level and writes the first UVs, which needs
		// mMesh and mUV already created.
		changeMaterial( mLevel );
	}

	// Update is called once per frame
	void Update()
	{
		if( mTensions == null ){
			return;
		}

		mTouchedTime -= Time.deltaTime;

		// Forces scaled by the inverse frame time act as impulses that are applied fully within
		// one frame.
		float invDeltaTime = 1.0f / Time.deltaTime;
		for(int i = 0; i <= mVerticesNum; ++i){
			// mNormal[0] is zero, so the centre never gets an impulse.
			if( mTouchedTime < 0 ){
				mTensions[i] = Vector2.zero;
			}else{
				mTensions[i] = mTouchedPower * invDeltaTime * mNormal[i];
			}
		}

		// Order matters only in that all force terms accumulate into mTensions before
		// updatePositions consumes them.
		updateTensionsByFriction();
		updateTensionsBySurface();
		updateTensionsByPositionMove();

		updatePositions();
		
		// Pushes from collision callbacks last one frame; clearing here means a vertex stays
		// pinned only while contact keeps being reported.
		for(int i = 0; i <= mVerticesNum; ++i){
			mIsPushed[i] = false;
		}
		mLastPos = transform.position;

		updateUV();
	}

	void updateTensionsByFriction(){
		float invDeltaTime = 1.0f / Time.deltaTime;

		for(int i = 0; i < mVerticesNum; ++i){
			if( mIsPushed[i+1] ){
				continue;
			}
			// With a gain of 0.1 the velocity loses 10% each frame: v += dt * (-0.1/dt * v).
			mTensions[i+1] -= mDecreaseRate * invDeltaTime * mVelocitys[i+1];
		}
	}

	void updateTensionsByPositionMove(){
		//動いた量と力を考える
		float invDeltaTime = 1.0f / Time.deltaTime;
		Vector3 nowPos = transform.position;
		// Opposite of the object's displacement since last frame; it is positive along a normal on
		// the trailing side.
		Vector3 move = mLastPos - nowPos;
		for(int i = 0; i < mVerticesNum; ++i){
			if( mIsPushed[i+1] ){
				continue;
			}
			//移動による計算
			float dot = Vector3.Dot(move , mNormal[i+1]);
			// Only vertices facing away from the motion are dragged, so the back of a moving
			// bubble lags behind.
			if( dot <= 0 ){
				continue;
			}

			mTensions[i+1] += invDeltaTime * mFloorFriction * (Vector2)move;
		}
	}

	void updateTensionsBySurface(){
		float invDeltaTime = 1.0f / Time.deltaTime;
		// Timer wraps at 2*PI to keep the sine argument small.
		mWaitSizeTimer += Time.deltaTime * mWaitSizeTimerSpeed;
		if( mWaitSizeTimer > Mathf.PI * 2.0f ){
			mWaitSizeTimer -= Mathf.PI * 2.0f;
		}
		float sizeRate = 1.0f + mWaitSizeRate * Mathf.Sin( mWaitSizeTimer );

		for(int i = 1; i <= mVerticesNum; ++i){
			if( mIsPushed[i] ){
				continue;
			}
			// Radial pull toward the breathing rest circle; each frame it closes 75% of the gap in
			// velocity terms.
			Vector2 goal = mRadius * sizeRate * (Vector2)mNormal[i];
			Vector2 force = goal - (Vector2)mVertices[i];
			mTensions[i] += mSurfaceTension * invDeltaTime * force;

			int previousVertexNumber = (i-1 < 1) ? mVerticesNum : i-1;
			int nextVertexNumber 	 = (i+1 > mVerticesNum) ? 1 : i+1;
			// Target keeps the vertex at its rest offset from its neighbours' midpoint, smoothing
			// kinks.
			Vector3 goal2 = mDefaultPosDiff[i] + 0.5f * (mVertices[previousVertexNumber] + mVertices[nextVertexNumber]);
			Vector2 force2 = (Vector2)goal2 - (Vector2)mVertices[i];
			// The smoothing force is skipped when it points outward, so it only pulls bulges in
			// and leaves dents to the radial pull.
			if( Vector2.Dot(force2 , (Vector2)mNormal[i]) > 0 ){
				continue;
			}

			mTensions[i] += mNearVerticesTension * invDeltaTime * force2;
		}
	}
	
	/// <summary>
	/// Pushed vertices snap to their clamped position with zero velocity; others use semi-implicit
	/// Euler (velocity first, then position with the new velocity).
	/// </summary>
	void updatePositions(){
		for(int i = 0; i < mVerticesNum; ++i){
			if( mIsPushed[i+1] ){
				mVertices[i+1] = mPushedVertices[i+1];
				mVelocitys[i+1] = Vector3.zero;
			}else{
				mVelocitys[i+1] += Time.deltaTime * mTensions[i+1];
				mVertices[i+1] += (Vector3)(Time.deltaTime * mVelocitys[i+1]);
			}
		}
		mMesh.vertices = mVertices;
	}

	//UVの更新
	void updateUV(bool updateTimer = true, bool notCheckPatternChange = false){
		int lastPatternNumber = mEyeAnimationPatternNumber;
		if( updateTimer ){
			mEyeAnimationTimer += Time.deltaTime;
			// A while loop skips several frames at once if the elapsed time covers more than one
			// frame's Time, wrapping to frame 0 at the end.
			while( mEyeAnimation[ mEyeAnimationPatternNumber ].Time <= mEyeAnimationTimer ){
				mEyeAnimationTimer -= mEyeAnimation[ mEyeAnimationPatternNumber ].Time;
				++mEyeAnimationPatternNumber;
				if( mEyeAnimationPatternNumber >= mEyeAnimation.Length ){
					mEyeAnimationPatternNumber = 0;
				}
			}
		}
		// UVs are rebuilt only on a pattern change unless the caller forces it.
		if( lastPatternNumber == mEyeAnimationPatternNumber && !notCheckPatternChange ){
			return;
		}
		if( mUV == null ){
			mUV = new Vector2[mVerticesNum + 1];
		}
		for(int i = 0; i <= mVerticesNum; ++i){
			mUV[i] = getUV(i,mRotAngle);
		}
		mMesh.uv = mUV;
	}
	
	//結合
	public void mergeBubbles(GameObject bubble){
		BubbleRenderer renderer = bubble.GetComponent<BubbleRenderer>();
		// Half the offset to the other bubble, i.e. the midpoint relative to this one; used to
		// recentre both halves.
		Vector3 pos = 0.5f * (bubble.transform.position - transform.position); //中間点を計算
		Vector3 distance = bubble.transform.position - transform.position;

		//方向を逆算
		float anglecos = Vector3.Dot(distance.normalized,new Vector3(1,0,0));
		// Acos gives 0..PI; mirroring when y < 0 gives the full 0..2*PI direction from +x.
		float angle = Mathf.Acos(anglecos);
		if( distance.y < 0 ){
			angle = Mathf.PI * 2.0f - angle;
		}

		// Maps the direction to the rim vertex pointing away from the other bubble: for another
		// bubble on the right, angle 0 gives 16 + round(-10) = 6, and vertex 6 sits at x = -1.
		int pivot = 15 + 1 + Mathf.RoundToInt((angle - Mathf.PI)/ ((2.0f * Mathf.PI) / mVerticesNum) );
		if( pivot < 1 ){
			pivot =  pivot + mVerticesNum;
		}
		if( pivot > mVerticesNum ){
			pivot =  pivot - mVerticesNum;
		}

		mVertices[pivot] -= pos;
		mIsPushed[pivot] = false;
		// Squeezes this bubble's far half into 11 vertices around the pivot by taking every second
		// vertex (pivot±2i into pivot±i); the reads always hit indices not yet overwritten in this
		// pass.
		for(int i = 1; i <= 5; ++i){
			int idx1 = pivot + 2 * i;
			if(idx1 > mVerticesNum)
			{
				idx1 = idx1 - mVerticesNum;
			}
			int idx2 = pivot + i;
			if(idx2 > mVerticesNum)
			{
				idx2 = idx2 - mVerticesNum;
			}
			mVertices[idx2] = mVertices[idx1] - pos;
			mVelocitys[idx2] = mVelocitys[idx1];
			mPushedVertices[idx2] = Vector3.zero;
			mIsPushed[idx2] = false;

			if( i >= 5 ){
				break;
			}
			idx1 = pivot - 2 * i;
			if(idx1 < 1)
			{
				idx1 = idx1 + mVerticesNum;
			}
			idx2 = pivot - i;
			if(idx2 < 1)
			{
				idx2 = idx2 + mVerticesNum;
			}
			mVertices[idx2] = mVertices[idx1] - pos;
			mVelocitys[idx2] = mVelocitys[idx1];
			mPushedVertices[idx2] = Vector3.zero;
			mIsPushed[idx2] = false;
		}
		// pivot+10 is the opposite vertex, which faces the other bubble; the other bubble's far
		// half is copied there the same way, shifted by +pos.
		pivot += 10;
		if( pivot > mVerticesNum ){
			pivot = pivot - mVerticesNum;
		}
		mVertices[pivot] = renderer.getVerticePos(pivot) + pos;
		mVelocitys[pivot] = renderer.getVelocity(pivot);
		mPushedVertices[pivot] = Vector3.zero;
		mIsPushed[pivot] = false;
		for(int i = 1; i <= 5; ++i){
			int idx1 = pivot + 2 * i;
			if(idx1 > mVerticesNum)
			{
				idx1 = idx1 - mVerticesNum;
			}
			int idx2 = pivot + i;
			if(idx2 > mVerticesNum)
			{
				idx2 = idx2 - mVerticesNum;
			}
			mVertices[idx2] = renderer.getVerticePos(idx1) + pos;
			mVelocitys[idx2] = renderer.getVelocity(idx1);
			mPushedVertices[idx2] = Vector3.zero;
			mIsPushed[idx2] = false;

			if( i >= 5 ){
				break;
			}
			idx1 = pivot - 2 * i;
			if(idx1 < 1)
			{
				idx1 = idx1 + mVerticesNum;
			}
			idx2 = pivot - i;
			if(idx2 < 1)
			{
				idx2 = idx2 + mVerticesNum;
			}
			mVertices[idx2] = renderer.getVerticePos(idx1) + pos;
			mVelocitys[idx2] = renderer.getVelocity(idx1);
			mPushedVertices[idx2] = Vector3.zero;
			mIsPushed[idx2] = false;
		}
	}
	
	//回転
	public void setAngle(float angle){
		// Rebuilds all UVs immediately with the new tilt, independent of the animation timer.
		mRotAngle = angle;
		if( mUV == null ){
			mUV = new Vector2[mVerticesNum + 1];
		}
		mUV[0] = getUV(0,angle);
		for(int i = 0; i < mVerticesNum; ++i){
			mUV[i+1] = getUV(i+1,angle);
		}
		mMesh.uv = mUV;
	}
	
	public Vector3 getVerticePos(int num){
		return mVertices[num];
	}

	public Vector3 getPushedVerticePos(int num){
		return mPushedVertices[num];
	}

	public bool getIsPushed(int num){
		return mIsPushed[num];
	}
	
	public Vector3 getVelocity(int num){
		return mVelocitys[num];
	}
	
	public float getRadius(){
		return mRadius;
	}
	
	/// <summary>
	/// Reruns on every physics contact step, so pushes are renewed as long as the bubbles touch.
	/// </summary>
	void OnCollisionStay2D(Collision2D col){
		if (col.gameObject.layer != mBubbleLayer) {
			return;
		}
		
		//本来であれば接触時に１回くらいやれば良い
		float otherRadius = col.gameObject.GetComponent<BubbleRenderer>().getRadius();
		// Contact plane point: the centre offset scaled by this radius share; equal radii 1 and 1
		// at distance 1.6 give a length of 0.8.
		Vector3 otherPos = (col.transform.position - transform.position) * (mRadius / (mRadius+otherRadius));

		for(int i = 1; i <= mVerticesNum; ++i){
			Vector3  pos = mIsPushed[i] ? mPushedVertices[i] : mVertices[i];
			float dot = Vector3.Dot(otherPos , pos);
			if( dot <= 0 ){
				continue;
			}
			float cos = dot/(otherPos.magnitude * pos.magnitude);
			// Projection of the vertex onto the direction toward the other bubble.
			Vector3 push = cos * pos.magnitude * otherPos.normalized;
			
			// Vertices whose projection does not pass the contact point are left alone.
			if (push.magnitude <= otherPos.magnitude) {
				continue;
			}

			// Scales the vertex so its projection equals the contact distance; with the 0.8
			// example, vertex (1,0) becomes (0.8,0).
			mPushedVertices[i] = pos * otherPos.magnitude/push.magnitude;
			mIsPushed[i] = true;
		}
	}

	void OnCollisionEnter2D(Collision2D col){
		if (col.gameObject.layer != mWallLayer) {
			return;
		}
		//壁に押さえつけるようにする（とりあえず）
		if( col.gameObject.name == "Wall_top" ){
			return;
		}
		// True when the wall lies to the left of the bubble, meaning vertices must stay to the
		// right of the wall face.
		bool isRight = col.transform.position.x < transform.position.x ? true : false ;
		// Local x of the clamp line: wall centre plus 0.6 of the collider width toward the bubble,
		// minus the bubble's x.
		float pushPosX = col.transform.position.x + col.transform.GetComponent<BoxCollider2D>().size.x * (isRight ? 0.6f : -0.6f) - transform.position.x;

		for(int i = 1; i <= mVerticesNum; ++i){
			Vector3  pos = mIsPushed[i] ? mPushedVertices[i] : mVertices[i];
			// Vertices already on the bubble's side of the line are kept; others get their x
			// clamped to it.
			if( (isRight && pos.x > pushPosX ) || (!isRight && pos.x < pushPosX)){
				continue;
			}
			mPushedVertices[i] = new Vector3(pushPosX , pos.y , pos.z);
			mIsPushed[i] = true;
		}
	}
	
	/// <summary>
	/// Eye animation frame tables loaded from the BubbleManager settings on first use and shared by
	/// all instances.
	/// </summary>
	static BubbleSettings.EyeAnimation.EyeAnimationFrame[] mEyeAnimationLv2;
	static BubbleSettings.EyeAnimation.EyeAnimationFrame[] mEyeAnimationLv1;

	/// <summary>
	/// Resets the animation to frame 0 and forces a UV rebuild without advancing the timer, because
	/// the pattern index may not change.
	/// </summary>
	public void changeMaterial(int level){
		if( mEyeAnimationLv2 == null ){
			mEyeAnimationLv2 = SingletonMonoBehaviour<BubbleManager>.Instance.bubbleSettings.EyeAnime.EyeAnimationLv2;
		}
		if( mEyeAnimationLv1 == null ){
			mEyeAnimationLv1 = SingletonMonoBehaviour<BubbleManager>.Instance.bubbleSettings.EyeAnime.EyeAnimationLv1;
		}

		mLevel = level;
		mEyeAnimationPatternNumber = 0;
		mEyeAnimationTimer = 0.0f;
		BubbleSettings.AbilityData data = SingletonMonoBehaviour<BubbleManager>.Instance.bubbleSettings.BubbleData[ mLevel ];

		switch (data.Type) {
		case Bubble.AbilityType.NORMAL:
			mEyeAnimation = mEyeAnimationLv1;
			break;
		default:
			mEyeAnimation = mEyeAnimationLv2;
			break;
		}
		updateUV(false, true);
	}
	
	Vector2 getUV(int vertexIndex,float rotAngle){
		Vector2 pos = new Vector2(mDefaultUV[vertexIndex].x , mDefaultUV[vertexIndex].y);
		float sin = Mathf.Sin(rotAngle);
		float cos = Mathf.Cos(rotAngle);
		pos = new Vector2(cos * pos.x - sin * pos.y,sin * pos.x + cos * pos.y);
		// Column or row in the sheet for the current eye frame.
		int nowPatternNum = mEyeAnimation[ mEyeAnimationPatternNumber ].Pattern;

		BubbleSettings.AbilityData data = SingletonMonoBehaviour<BubbleManager>.Instance.bubbleSettings.BubbleData[ mLevel ];

		//１マスのサイズ
		float halfCellSize = 0.0f;
		Vector2 centerPos;
		switch (data.Type) {
		case Bubble.AbilityType.NORMAL:
			// The UV circle fills exactly one cell; pattern n's centre is at (2n+1) half cells.
			halfCellSize = 1/16.0f;
			centerPos = new Vector2(halfCellSize + nowPatternNum * 2 * halfCellSize,1-halfCellSize);
			break;
			
		case Bubble.AbilityType.EXPLODE: //バクダン
			halfCellSize = 1/8.0f;
			// Explode cells are twice as large (quarter-width), centred on the second row: y = 1 -
			// 2/8 = 0.75.
			centerPos = new Vector2(halfCellSize + nowPatternNum * 2 * halfCellSize,1- 2*halfCellSize);
			break;

		case Bubble.AbilityType.STASIS: //時が止まる
			halfCellSize = 1/8.0f;
			// Chooses between two STASIS rows depending on whether the previous level is also
			// STASIS.
			if(SingletonMonoBehaviour<BubbleManager>.Instance.bubbleSettings.BubbleData[ mLevel-1 ].Type == Bubble.AbilityType.STASIS) {
				centerPos = new Vector2(halfCellSize + nowPatternNum * 2 * halfCellSize,1- 6*halfCellSize);
			} else {
				centerPos = new Vector2(halfCellSize + nowPatternNum * 2 * halfCellSize,1- 4*halfCellSize);
			}
			break;

		case Bubble.AbilityType.MULTI_EXPLODE: //多段花火
			halfCellSize = 1/8.0f;
			// Multi-explode frames run down the rightmost column instead of along a row.
			centerPos = new Vector2(1 - halfCellSize,1-(halfCellSize + nowPatternNum * 2 * halfCellSize));
			break;

		default: //間違ってる
			halfCellSize = 1/8.0f;
			centerPos = new Vector2(1-halfCellSize,1-7*halfCellSize);
			break;
		};
		// Places the rotated unit circle inside the chosen cell, scaled to half a cell.
		return centerPos + halfCellSize * pos;
	}
	
	void OnDestroy(){
		// The mesh was created by this component, so it is destroyed with it.
		Destroy(mMesh);
		mMesh = null;
	}
	
	public void touched(){
		// Starts a 0.1-second outward impulse on all rim vertices.
		mTouchedTime = mTouchedPowerTime;
	}

	public void changeScale( float radius ){
		// Changes only the target radius for the surface pull; the shared rest shapes stay as
		// built.
		mRadius = radius;
	}
	
	private Mesh mMesh;
	float mRotAngle = 0.0f; //回転
	float mEyeAnimationTimer = 0.0f;
	int mEyeAnimationPatternNumber = 0;
	BubbleSettings.EyeAnimation.EyeAnimationFrame[] mEyeAnimation;
	Vector3 mLastPos = Vector3.zero;
	Vector3[] mVertices;
	Vector3[] mPushedVertices;
	Vector2[] mTensions; //ちから
	Vector2[] mVelocitys; //速度
	Vector2[] mUV;
	bool[] mIsPushed;
	static Vector2[] mDefaultUV;
	static Vector3[] mNormal;
	static Vector3[] mDefaultPos;
	static Vector3[] mDefaultPosDiff;
}
}
