/*
 * Queues information cut-in messages in the saved user data's DialogQueue and shows them one at a
 * time. QueueInfo adds entries; QueueInfoNow also sets isDialog so display starts. Each frame,
 * DrawUpdate removes the first entry whose index is 0 or equals the current index. ShowDialog
 * instantiates InformationCutin/<className> under Stage, and OnOpen plays its motion and restores
 * the modal. When no entry matches, endDialogEvent fires once and isDialog clears. SetClassData
 * and InvorkClassFindType call methods by name on attribute-marked classes.
 */
using UnityEngine.Events;
using System.Collections;
using CoreSystem;
using UnityEngine;
using System;
using System.Reflection;
using System.Runtime.Serialization;
using System.Collections.Generic;

//------------------------------------------------------------------------
// キュー登録される情報
//------------------------------------------------------------------------
[DataContract]
public class InformationCutinQueueData
{

	/// <summary>
	/// Members are data-contract serializable because the queue is held inside the save data set.
	/// </summary>
	[DataMember]
	public string	text;
	[DataMember]
	public string	log;
	[DataMember]
	public string	className;
	/// <summary>
	/// 0 lets an entry show under any dialog id; any other value shows only after SetDialogId with
	/// the same number.
	/// </summary>
	[DataMember]
	public int	index;
	[DataMember]
	public string	callback;

	public InformationCutinQueueData(){
		index = 0;
		text = "";
		log = "";
		className = "";
		callback = "";
	}

	/// <summary>
	/// Index is fixed at 0 here, so these entries show regardless of the current dialog id.
	/// </summary>
	public InformationCutinQueueData(string t,string l,string c,string d){
		Set(0,t,l,c,d);
	}

	/// <summary>
	/// Leaves log empty.
	/// </summary>
	public InformationCutinQueueData(int i,string t,string c , string d){
		Set(i,t,"",c,d);
	}

	public InformationCutinQueueData(int i,string t,string l,string c , string d){
		Set(i,t,l,c,d);
	}

	public void Set(int i,string t,string l,string c , string d)
	{
		index = i;
		text = t;
		log = l;
		className = c;
		callback = d;
	}

}

[DataContract]
public class InformationCutinQueueDataQueue:List<InformationCutinQueueData>
{

}

/// <summary>
/// Marks classes that SetClassData should instantiate and register for name-based calls.
/// </summary>
[AttributeUsage(AttributeTargets.Class)]
public class InformationCutinCallbackAttribute: Attribute
{

}

//------------------------------------------------------------------------
// 情報キュー処理
//------------------------------------------------------------------------
public class InformationCutinControl : ControlBase
{

	//------------------------------------------------------------------------------------
	#region コンポーネント

	[SerializeField]
	[SetComponent("Stage")]
	private RectTransform  _Stage;

	private ViewBase _ViewBase;

	#endregion

	//-----------------------------------------------------
	// キュー確認
	private static InformationCutinQueueDataQueue DialogQueue
	{
		get{
			// The queue lives in the save data singleton, so static methods and every instance
			// share one list.
			return GameDataSaveSet.Instance.userControlDataSet.DialogQueue;
		}
	}

	// コールバッククォ
	private static HashSet<object> _callback;

	public void SetClassData(){
		if (_callback == null)
		{

			// Built once per process because the set is static; later calls do nothing.
			_callback = new HashSet<object>();

			// 全アセンブリ調査
            foreach (var assembly in AppDomain.CurrentDomain.GetAssemblies())
            {
                foreach (var type in assembly.GetTypes())
                {
                    // Passing true also checks attributes inherited from base classes.
                    if (type.GetCustomAttributes(typeof(InformationCutinCallbackAttribute), true).Length > 0)
                    {
                        // インスタンス化
                        _callback.Add(Activator.CreateInstance(type));
                    }
                }
            }

			Debug.Log("Create InformationCutinControl.callback= " + _callback.Count);

		}
	}

	/// <summary>
	/// SetClassData must run first, since _callback is null until then. The named method is looked
	/// up on each registered object and invoked with no arguments, so it must be public and
	/// parameterless.
	/// </summary>
	public void InvorkClassFindType( string s )
	{
		
		foreach (var t in _callback)
        {
			Type kls = t.GetType();

			MethodInfo mi = kls.GetMethod(s);

			if (mi!=null) {

				mi.Invoke(t,null);

			}
        }

	}

	public override void ResetControlComponents(){
	}

	public override void SetControlComponents(){
	}

	private void Awake()
	{
		// 初期化

		IsShow = false;

		isDialog  = false;
		execQueue = null;
		isDialog = false;

	}

	private void Start()
	{
	}

	/// <summary>
	/// Looks the object up by scene path on every access and returns null when it is absent; the
	/// static queue methods check for that.
	/// </summary>
	public static InformationCutinControl Instance{
		get{
			InformationCutinControl result = null;

			GameObject GO = GameObject.Find("CoreSystem/InformationCutin");
			
			if (GO!=null){
				result = GO.GetComponent<InformationCutinControl>();
			}

			return result;
		}
	}

	/// <summary>
	/// Sets isDialog on the scene instance found by path, not necessarily on this object.
	/// </summary>
	public void SetDialogId(int n , UnityAction ua = null){
		Debug.Log(StringExtensions.Params("SetDialogId({0}) = {1}",n,DialogQueue.Count));
		index = n;
		endDialogEvent = ua;
		Instance.isDialog = true;
	}

	//-----------------------------------------------
	// 通常待機用
	//-----------------------------------------------
	public class WaitForDialogEvent : CustomYieldInstruction
	{
		/// <summary>
		/// Keeps waiting while queued display is active or a cut-in is still on screen.
		/// </summary>
		public override bool keepWaiting{
			get{
				return InformationCutinControl.Instance.isDialog || InformationCutinControl.Instance.IsShow;
			}
		}
	}

	/// <summary>
	/// Counts every queued entry regardless of index, unlike IsDialoging.
	/// </summary>
	public bool CheckDialog(){

		bool result = false;

		if (DialogQueue.Count > 0)
			result = true;
		
		if (IsShow)
			result = true;

		return result;
	}

	public static void QueueInfo(string t , string l , string c)
	{
		// Only queues the entry; nothing displays until something sets isDialog.
		DialogQueue.Add(new InformationCutinQueueData(t,l,c,""));

		Debug.Log("QueueDialog( " + t + "," + l + "," + c + " )= " + DialogQueue.Count );
	}

	public static void QueueInfoNow(string t , string l , string c)
	{
		DialogQueue.Add(new InformationCutinQueueData(t,l,c,""));

		Debug.Log("QueueDialog( " + t + "," + l + "," + c + " )= " + DialogQueue.Count );

		if (Instance!=null)
			Instance.isDialog = true;
	}

	public static void QueueInfo(int i,string t , string c)
	{
		DialogQueue.Add(new InformationCutinQueueData(i,t,c,""));
		Debug.Log("QueueDialog( " + i + "," + t + "," + c + " )= " + DialogQueue.Count );
	}

	public static void QueueInfoNow(int i,string t , string c)
	{
		DialogQueue.Add(new InformationCutinQueueData(i,t,c,""));
		Debug.Log("QueueDialog( " + i + "," + t + "," + c + " )= " + DialogQueue.Count );

		if (Instance!=null)
			Instance.isDialog = true;

	}

	public static void QueueInfo(int i , string t , string c , string d)
	{
		DialogQueue.Add(new InformationCutinQueueData(i,t,c,d));
		Debug.Log("QueueDialog( " + i + "," + t + "," + c + " )= " + DialogQueue.Count );
	}

	public static void QueueInfoNow(int i , string t , string c , string d)
	{
		DialogQueue.Add(new InformationCutinQueueData(i,t,c,d));
		Debug.Log("QueueDialog( " + i + "," + t + "," + c + " )= " + DialogQueue.Count );
		if (Instance!=null)
			Instance.isDialog = true;
	}

	/// <summary>
	/// Also stops display so DrawUpdate fires the end event on the next frame.
	/// </summary>
	public static void ClearQueue(){

		DialogQueue.Clear();

		if (Instance!=null)
			Instance.isDialog = false;

	}

	/// <summary>
	/// The entry is already removed from the queue by DrawUpdate. If the prefab is missing, IsShow
	/// is reset so the entry is dropped and the next one is tried on a later frame.
	/// </summary>
	public void ShowDialog(InformationCutinQueueData eq)
	{

		execQueue = eq;

		Debug.Log("ShowDialog= " + execQueue.text );

		GameObject informationPrefab = (GameObject)Resources.Load("InformationCutin/" + execQueue.className);
		if (informationPrefab != null)
		{

			Debug.Log("ShowDialog.prefab= "  + informationPrefab );

			// 情報UI表示
			_infomationObject = Instantiate(informationPrefab) as GameObject;
			
			_infomationObject.name = execQueue.className;
			_infomationObject.transform.SetParent(_Stage);
			// Placed at the Stage origin at unit scale regardless of the prefab's saved transform.
			_infomationObject.GetComponent<RectTransform>().anchoredPosition = Vector2.zero;
			_infomationObject.GetComponent<RectTransform>().localScale = Vector3.one;
			_infomationObject.SetActive(true);

			_ViewBase = _infomationObject.GetComponent<ViewBase>();
			
			CoreModalControl.Instance.ActiveModal(gameObject);

		}
		else
			IsShow = false;
	}

	private GameObject _infomationObject;

	private void Update()
	{

		// Mirrors the queue length for inspection.
		dialogCount = DialogQueue.Count;
		DrawUpdate();
	}

	private void LateUpdate()
	{
	}

	// キュー確認

	public InformationCutinQueueData execQueue;

	public bool isDialog;
	public int  index;

	/// <summary>
	/// Returns the queue position of the first entry visible under dialog id nx, or -1.
	/// </summary>
	public int IsDialoging(int nx){
		int result = -1;

		if (DialogQueue.Count>0)
			result = DialogQueue.FindIndex(a=>(a.index == 0 || a.index == nx));

		return result;
	}

	public int IsDialogingCount(int nx){
		int result = 0;

		if (DialogQueue.Count>0)
			result = DialogQueue.FindAll(a=>(a.index == 0 || a.index == nx)).Count;

		return result;
	}

	public int dialogCount;

	public void DrawUpdate()
	{

		if (DialogQueue.Count > 0 && isDialog) {

			if (!IsShow) {

				// Example: with index 3 and queued indexes [2,0,3], position 1 is chosen because
				// index 0 matches any id; the entry with index 2 stays queued.
				int indexFound = DialogQueue.FindIndex(a=>(a.index == 0 || a.index == index));

				if (indexFound!=-1){
						
					IsShow = true;

					var first = DialogQueue[indexFound];
					DialogQueue.RemoveAt(indexFound);
					ShowDialog(first);

				} else {
					
					// No entry matches, so display ends even though entries for other ids remain
					// in the queue.
					OnEndDialog();
					isDialog = false;

				}

			}
				
		} else if (!IsShow) {

			// Runs every idle frame, but the callback fires once because OnEndDialog clears it
			// first.
			OnEndDialog();
			isDialog = false;

		}

	}

	public UnityAction endDialogEvent;

	// ダイアログ表示終了イベントを呼び出し
	public void OnEndDialog(){
		// The handler is cleared before it is called, so the callback can register a new
		// endDialogEvent through SetDialogId without it being wiped.
		UnityAction ua = endDialogEvent;
		endDialogEvent = null;
		if (ua!=null)
			ua();
	}

	// オープン
	public override IEnumerator OnOpen()
	{

		IsShow = true;

		// Stage is brought to the origin to show the cut-in and moved to y -1000 afterwards to
		// hide it off screen.
		_Stage.anchoredPosition = Vector2.zero;

		_infomationObject.SetActive(true);

		// The prefab's ViewBase must implement IInformationCutin; this waits until the whole
		// message has been shown.
		yield return ((IInformationCutin)_ViewBase).OnOpenMotion(execQueue.text);

		execQueue = null;
		_Stage.anchoredPosition = new Vector2(0,-1000);

		// Uses the same match rule as DrawUpdate, so the restore call learns whether another entry
		// for this id is waiting.
		var findlist = DialogQueue.FindAll(a=>(a.index == 0 || a.index == index));

		CoreModalControl.Instance.RestorModal(gameObject,findlist.Count > 0);

	}

	// クローズ
	public override IEnumerator OnClose()
	{

		// Clearing IsShow lets DrawUpdate pick the next entry on the following frame.
		Destroy(_infomationObject);
		_infomationObject = null;
		IsShow = false;

		yield break;
	}

	// キー操作
	public override void OnKeyUpdate()
	{
	}

	// 右クリック
	public override void OnRightClick()
	{
	}

	// 何か押したときとコール
	public override void OnClick()
	{
	}

	// 終了と共に破棄
	public static bool Quiting;

}
