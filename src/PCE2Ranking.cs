using System.Collections;
using System.Collections.Generic;
using System.Threading;

using UnityEngine;

using PCE2;
using PCE2.Ranking;
using PCE2.Ranking.Request;
using PCE2.Ranking.Response;
using PCE2.Define;
using PCE2.Utility;
using PCE2.SNS;

using PCE2SNS;
using PCE2PlatformUtil;
using MisaRel;
using GaltaRio;

using PCE2UI;

using Ragnarok;

using Achievement.Unit;
using Profile.Unit;
using Presence.Unit;
using CharacterStyle.Unit;
using Player.Unit;
using System.Text;
using Ranking;


class PCE2Ranking : MonoBehaviour
{
	//-------------------------------------------------------------------
	public MisaRel.NetworkMessage	GetErrorMessage()
	{
		return	m_errorMessage;
	}
	//-------------------------------------------------------------------
	public void SetErrorMessage(MisaRel.NetworkMessage message)
	{
		m_errorMessage = message;
	}
	//---------------------------------------------------------------------------
	public GaltaRio.ErrorService.ErrorReason	GetErrorReason()
	{
		return	m_errorReason;
	}
	//-------------------------------------------------------------------
	public string	GetErrorTextID(GaltaRio.ErrorService.ErrorReason errorReason)
	{
		m_errorMessageString.Length = 0;
		platform_GetErrorTextID(errorReason);
		return	m_errorMessageString.ToString();
	}
	//-------------------------------------------------------------------
	public void	SetShowErrorFunc(delShowErrorDialog func)
	{
		m_showErrorDialg = func;
	}
	//-------------------------------------------------------------------
	private enum ThreadState
	{
		None,
		Ready,		//!< スレッド正常終了
		Begin,		//!< スレッド開始直後
		Working,	//!< スレッド処理中
		End,		//!< メインスレッド終了通知
	}
	//-------------------------------------------------------------------
	public delegate IEnumerator		delShowErrorDialog(string msg);

	// エラーメッセージ番号
	private MisaRel.NetworkMessage			m_errorMessage					= null;
	private GaltaRio.ErrorService.ErrorReason	m_errorReason					= GaltaRio.ErrorService.ErrorReason.None;
	private StringBuilder						m_errorMessageString			= new StringBuilder();
	private delShowErrorDialog					m_showErrorDialg				= null;
	private bool								m_retUseThread					= false;
	private Thread								m_threadCheckPreError			= null;
	private ThreadState							m_threadState					= ThreadState.None;
	private bool								m_bUGCAllowed					= true;
	private bool								m_bCheckUGC						= true;

	//-------------------------------------------------------------------
	void	Awake()
	{
		if(IsEnableThread() == true)
		{
			m_threadCheckPreError = new Thread(WorkCheckPreError);
			m_threadState = ThreadState.Ready;
			m_threadCheckPreError.Start();
		}
	}
	//--------------------------------------------------------------------------
	void	OnDestroy()
	{
		if(m_threadCheckPreError != null)
		{
			if(m_threadCheckPreError.IsAlive == true)
			{
				m_threadCheckPreError.Abort();
			}
		}
	}
	//-------------------------------------------------------------------
	public bool	IsUGCAllowed()
	{
		m_bUGCAllowed = true;
		return m_bUGCAllowed;
	}
	//-------------------------------------------------------------------
	public IEnumerator	CheckPreErrorCoroutine(bool bCheckUGC=true)
	{
		m_errorReason = GaltaRio.ErrorService.ErrorReason.None;
		m_bCheckUGC = bCheckUGC;

		if(IsEnableThread() == true)
		{
			if(m_threadState == ThreadState.None)
			{
				yield break;
			}
			while(m_threadState != ThreadState.Ready)
			{
				yield return null;
			}
			m_threadState = ThreadState.Begin;
			while(m_threadState != ThreadState.Ready)
			{
				yield return null;
			}
		}
		else
		{
			platform_GetErrorReason();
		}
	}
	//-------------------------------------------------------------------
	private	void	WorkCheckPreError()
	{
		while(true)
		{
			if(m_threadState == ThreadState.Begin)
			{
				m_threadState = ThreadState.Working;

				m_errorReason = GaltaRio.ErrorService.ErrorReason.None;
				platform_GetErrorReason();

				m_threadState = ThreadState.Ready;
			}
			else if(m_threadState == ThreadState.End)
			{
				break;
			}
			Thread.Sleep((int)(PCE2.Define.GameConstants.TimePerFrame * 1000.0f));
		}
	}
	//-------------------------------------------------------------------
	public bool	CheckPostError(bool bCheckUGC=false)
	{
		if(m_errorMessage == null)
		{
			return false;
		}

		m_errorReason = GaltaRio.ErrorService.ErrorReason.None;
		m_bCheckUGC = bCheckUGC;

		platform_GetErrorReasonAll();

		if(m_errorReason != GaltaRio.ErrorService.ErrorReason.None)
		{
			return true;
		}

		return false;
	}
	//-------------------------------------------------------------------
	public IEnumerator	ShowError()
	{
		if(m_showErrorDialg != null)
		{
			string	textID = GetErrorTextID(m_errorReason);
			if(textID.Length >  0)
			{
				yield return StartCoroutine( m_showErrorDialg(SingletonMonoBehaviour<MultiLanguageTextManager>.Instance.GetText(textID)) );
			}
		}
	}
	const bool	USE_THREAD			= false;
	//--------------------------------------------------------------------------
	public bool	IsEnableThread()
	{
		m_retUseThread = USE_THREAD;
		return m_retUseThread;
	}
	//--------------------------------------------------------------------------
	public void	Log(string log)
	{
	}
	//--------------------------------------------------------------------------
	void	platform_GetErrorReason()
	{
#if UNITY_EDITOR
#else
		if(GaltaRio.PlatformManageObject.errorService != null)
		{
			m_errorReason = GaltaRio.PlatformManageObject.errorService.getNetworkReason(false);
		}
#endif
	}
	//-------------------------------------------------------------------
	void	platform_GetErrorReasonAll()
	{
#if UNITY_EDITOR
#else
		if(GaltaRio.PlatformManageObject.errorService != null)
		{
			m_errorReason = GaltaRio.PlatformManageObject.errorService.getNetworkReasonAll(m_errorMessage, false);
		}
#endif
	}
	//-------------------------------------------------------------------
	void	platform_GetErrorTextID(GaltaRio.ErrorService.ErrorReason errorReason)
	{
		m_errorMessageString.Length = 0;

		switch(errorReason)
		{
			case GaltaRio.ErrorService.ErrorReason.DisconnectNetwork:	m_errorMessageString.Append("SCATK_SB_Error00_LanCable");		break;
			case GaltaRio.ErrorService.ErrorReason.SignOut:			m_errorMessageString.Append("SCATK_SB_Error01_SignOut");		break;
			case GaltaRio.ErrorService.ErrorReason.AgeLimit:			m_errorMessageString.Append("SCATK_SB_Error07_AgeLimit");		break;
			case GaltaRio.ErrorService.ErrorReason.Maintenance:		m_errorMessageString.Append("SCATK_SB_Error05_Maintenance");	break;
			case GaltaRio.ErrorService.ErrorReason.EndService:		m_errorMessageString.Append("SCATK_SB_Error06_EndService");		break;
			case GaltaRio.ErrorService.ErrorReason.NewVersionAvailable:	m_errorMessageString.Append("Common_Error10_Update");		break;
			case GaltaRio.ErrorService.ErrorReason.NoReplayData:		m_errorMessageString.Append("SCATK_SB_Error12_NoData_RP1");		break;
			default:													m_errorMessageString.Append("SCATK_SB_Error09_API");			break;
		}
	}
}
