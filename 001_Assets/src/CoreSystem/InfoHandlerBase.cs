/*
 * Base class for panels that show one selected object. It keeps two references: the current data
 * and a held stack copy. Setters store the object, optionally call the overridable ViewData to
 * redraw, and fire inspector-wired UnityEvents. Hiding drops both references and fires the release
 * event. Inspector flags decide whether the stack is kept and whether the _info panel is toggled.
 * Subclasses supply ViewData and OnHideEvent.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using TMPro;
using CoreSystem.SoundManager;
using CoreSystem;

using System;
using System.Linq.Expressions;

/// <summary>
/// 全体で再利用
/// 購入などをするとき
/// </summary>
public abstract class InfoHandlerBase : CoreMonoBehaviour
{
    [System.Serializable]
    public class InfoHandlerBaseStackEvent : UnityEngine.Events.UnityEvent<object> { }

    [SerializeField] protected GameObject _info;
    /// <summary>
    /// When set, SetDataStack fires the stack event and then drops the stack again at once.
    /// </summary>
    [SerializeField] protected bool _exitStack;
    [SerializeField] protected bool _OnShow;
    [SerializeField] protected bool _OnHide;

    [SerializeField] InfoHandlerBaseStackEvent _dataEvent;
    [SerializeField] InfoHandlerBaseStackEvent _stackEvent;
    [SerializeField] InfoHandlerBaseStackEvent _releaseEvent;

    /// <summary>
    /// When false, SetDataStack leaves the stack null and fires no stack event.
    /// </summary>
    [SerializeField] protected bool _enableStack = true;

    protected object _data { get; private set; }
    public object Data => _data;
    protected object _stack { get; set; }
    public object Stack => _stack;

    /// <summary>
    /// A separate slot written only by SetDataObject. ClearData and OnHide do not reset it.
    /// </summary>
    public object _datas { get; private set; }

    void Start()
    {
    }

    void Update()
    {
    }

    /// <summary>
    /// objとデータが違うならtrue
    /// </summary>
    public bool EqualsData(object obj) => _data != obj ? true : false;
    /// <summary>
    /// objとデータが違うならtrue
    /// </summary>
    public bool EqualsStack(object obj) => ( obj != null && _stack != obj ) ? true : false;

    /// <summary>
    /// データとスタックを同時に代入する
    /// </summary>
    public void SetDataStack(object obj)
    {
        // No ViewData call here: only the stack event, with the new object, reacts.
        _data = obj;
        _stack = ( _enableStack ) ? obj : null;
        if(_stack != null )
        {
            _stackEvent.Invoke( _stack );
        }

        if ( _exitStack )
        { 
            _stack = null;
        }
    }

    public void SetDataRecall()
    {
        // If the stack is empty, the panel is hidden through OnHide(true) when _OnHide is set.
        // That path fires the release event with null.
        _data = _stack;  
        if ( _data != null )
        {
            ViewData();
        }
        else
        {
            if (_OnHide)
            {
                OnHide(true);
            }
        }
    }
    /// <summary>
    /// データとスタックを同時に代入する
    /// </summary>
    public void SetShowStack(object obj)
    {
        _data = obj;
        _stack = obj;
        if (obj != null )
        {
            ViewData();
        }

        // The panel is active exactly when obj is non-null.
        _info.SetActive(obj != null );
    }

    public bool IsStack => _stack != null;

    /// <summary>
    /// スタックから除名
    /// </summary> 
    public void ClearStack()
    {
        // The release event receives the value being dropped, which may be null.
        _releaseEvent.Invoke(_stack);
        _stack = null;
    }
    
    public void ClearStack(bool b)
    {
        if (b)
        {
            ClearStack();
        }
    }

    /// <summary>
    /// 見つからなければ-1,リストから値を検索して見つけたインデックスを返す
    /// </summary>
    public int FindStack<T>(List<T> da, Predicate<T> fc)
    {
        // Returns -1 without searching when nothing is held. The search itself uses only the
        // predicate, not the stack value.
        int a = -1;
        if(_stack != null)
        {
            a = da.FindIndex(fc);
        }

        return a;
    }

    /// <summary>
    /// インスペクタで指定したように操作を行う
    /// </summary>
    public void OnShow()
    {
            OnShow( this._OnShow );
    }
    /// <summary>
    /// インスペクタで指定したように操作を行う
    /// </summary>
    public void OnShow( bool b)
    {
        if (b)
        {
            _info.SetActive(true);
        }
    }

    /// <summary>
    /// インスペクタで指定したように操作を行う
    /// </summary>
    public void OnHide()
    {
        OnHide( this._OnHide);
    }

    /// <summary>
    /// インスペクタで指定したように操作を行う
    /// </summary>
    public void OnHide(bool b)
    {
        // The stack and data are always cleared, and the release event and OnHideEvent always
        // fire. The flag b only decides whether the panel is deactivated.
        ClearStack();
        _data = null;
        if (b)
        {
            _info.SetActive(false);
        }
        OnHideEvent();
    }
    public virtual void OnHideEvent()
    {

    }
    /// <summary>
    /// ボタンからデータ格納
    /// </summary>
    public void SetData(object obj)
    {
        // A null object or the same reference is ignored, with no redraw and no event. ViewData
        // runs before the data event, so listeners see the refreshed view.
        if (obj != null && this._data != obj )
        {
            this._data = obj;
            if (this._data != null )
            {
                this.ViewData();
                _dataEvent.Invoke( _data );
            }
        }
    }
    /// <summary>
    /// 登録したデータの型を調べて返す
    /// </summary>
    public T GetData<T>() where T : class
    {
        T t = default(T);
        if( _data != null )
        {
            // The as cast yields null when the data is not a T.
            t = this._data as T;
        }
        return t;

    }

    public T GetStackData<T>() where T : class
    {
        T t = default(T);
        if (_stack != null)
        {
            t = _stack as T;
        }
        return t;
    }
    public object GetStackData()
    {
        object t = null;
        if (_stack != null)
        {
            t = _stack;
        }
        return t;
    }

    public T GetDataSelect<T>() where T : class
    {
        T t = default(T);
        // Reads the stack, not the data, just like GetStackData<T>.
        if( _stack != null )
        {
            t = _stack as T;
        }
        return t;

    }

    /// <summary>
    /// 任意でセットする 
    /// </summary>
    public void SetDataObject(object obj)
    {
        if (obj != null && this._datas != obj)
        {
            this._datas = obj;
            if (this._datas != null)
            {
                // Redraws without firing any event.
                this.ViewData();
            }
        }
    }

    /// <summary>
    /// 最新の表示に更新
    /// </summary>
    public void UpdateData()
    {
        if (_data != null)
        {
            this.ViewData();
        }
    }
    /// <summary>
    /// データをクリアする
    /// </summary>
    public void ClearData()
    {
        // Leaves the stack and the drawn view untouched. ViewClear is not called.
        this._data = null;
    }

    public virtual void ViewData()
    {

    }
    public virtual void ViewClear()
    {

    }
}
