using System;
using KritikaMobile.Network;
using KritikaMobile.Network.Model;
using LitJson;
using StaticData;
using UnityEngine;

/// <summary>
/// 로그인 순서(Login → PrepareLogin → Player/Account/Get)와 캐릭터 생성/선택을 서버와 주고받고,
/// 결과를 AccountManager와 PlayerManager에 넘긴다.
/// </summary>
public class SceneInitializationManager : SingletonMonoBehaviour<SceneInitializationManager>
{
	// 계정 정보까지 받았으면 true
	public bool isLogin { get; private set; }

	// 로그인 중이면 true (두 번 보내지 않는다)
	public bool isLoggingIn { get; private set; }

	/// <summary>
	/// 정적 데이터를 다 읽었으면 true. 씬의 오브젝트들 (NPC, 펫) 은 이것을 기다렸다가 데이터를 읽는다: 스테이지 씬의 NPC 는
	/// 스테이지가 LoadingStage 를 더하는 동안에도 읽는다 (그 동안에도 LateUpdate 가 돈다).
	/// </summary>
	public bool isLoaded
	{
		get
		{
			return SingletonMonoBehaviour<StaticDataManager>.IsInit
				&& SingletonMonoBehaviour<StaticDataManager>.Instance.isInitData;
		}
	}

	public override void Init()
	{
		DontDestroyOnLoad(this.gameObject);
	}

	/// <summary>
	/// 플랫폼에서 받은 사용자(userId, 인증 값)로 게임 서버에 로그인한다.
	/// </summary>
	public void Login(string userId, string password)
	{
		if (isLoggingIn)
		{
			return;
		}
		isLogin = false;
		isLoggingIn = true;

		SingletonMonoBehaviour<NetworkManager>.Instance.Request(
			"Login",
			MessageData.Data("id", userId, "password", password),
			OnLogin,
			OnLoginError);
	}

	private void OnLogin(string response)
	{
		LoginModel loginModel = JsonMapper.ToObject<LoginModel>(response);
		if (loginModel == null || string.IsNullOrEmpty(loginModel.id))
		{
			OnLoginFailed("Login: no user key");
			return;
		}

		SingletonMonoBehaviour<AccountManager>.Instance.OnLogin(loginModel.id);

		SingletonMonoBehaviour<NetworkManager>.Instance.Request(
			"PrepareLogin",
			MessageData.Data(),
			OnPrepareLogin,
			OnLoginError,
			SingletonMonoBehaviour<AccountManager>.Instance.id);
	}

	private void OnPrepareLogin(string response)
	{
		PrepareLoginModel prepareModel = JsonMapper.ToObject<PrepareLoginModel>(response);

		SingletonMonoBehaviour<NetworkManager>.Instance.Request(
			"Player/Account/Get",
			MessageData.Data("Seed", prepareModel == null ? null : prepareModel.seed, "Version", Constants.VERSION),
			OnGetAccount,
			OnLoginError,
			SingletonMonoBehaviour<AccountManager>.Instance.id);
	}

	private void OnGetAccount(string response)
	{
		AccountModel accountModel = JsonMapper.ToObject<AccountModel>(response);
		if (accountModel == null)
		{
			OnLoginFailed("Player/Account/Get: no account");
			return;
		}

		SingletonMonoBehaviour<AccountManager>.Instance.OnGetAccount(accountModel);

		isLoggingIn = false;
		isLogin = true;
	}

	/// <summary>
	/// 플랫폼에서 로그아웃했다: 다시 로그인해야 한다.
	/// </summary>
	public void Logout()
	{
		isLoggingIn = false;
		isLogin = false;
	}

	private bool OnLoginError(GeneralErrorModel error)
	{
		OnLoginFailed(error.Message);
		// 접속 실패 안내 (확인하면 시작 화면으로)
		PopupNotice.Open(PopupNotice.type.NetworkConnectionFail);
		return true;
	}

	private void OnLoginFailed(string message)
	{
		Debug.LogError("Login failed: " + message);
		isLoggingIn = false;
		isLogin = false;
	}

	/// <summary>
	/// 캐릭터를 만든다. 결과는 AccountManager에 더하고 캐릭터 화면(UICharacterManager)에 알린다.
	/// </summary>
	public void CreateCharacter(string characterName, ClassData.ClassType classType)
	{
		SingletonMonoBehaviour<NetworkManager>.Instance.Request(
			"Player/Character/Create",
			MessageData.Data("CharacterName", characterName, "ClassType", (int)classType),
			OnCreateCharacter,
			OnCreateCharacterError,
			SingletonMonoBehaviour<AccountManager>.Instance.id);
	}

	private void OnCreateCharacter(string response)
	{
		CharacterModel characterModel = JsonMapper.ToObject<CharacterModel>(response);
		SingletonMonoBehaviour<AccountManager>.Instance.AddCharacter(characterModel);

		if (SingletonMonoBehaviour<UICharacterManager>.IsInit)
		{
			SingletonMonoBehaviour<UICharacterManager>.Instance.UI_ResultCharacterCreate(UICharacterManager.ErrorType.Success);
		}
	}

	private bool OnCreateCharacterError(GeneralErrorModel error)
	{
		if (SingletonMonoBehaviour<UICharacterManager>.IsInit)
		{
			UICharacterManager.ErrorType errorType = Enum.IsDefined(typeof(UICharacterManager.ErrorType), error.ErrorCode)
				? (UICharacterManager.ErrorType)error.ErrorCode
				: UICharacterManager.ErrorType.Fail;
			SingletonMonoBehaviour<UICharacterManager>.Instance.UI_ResultCharacterCreate(errorType);
			return true;
		}
		return false;
	}

	/// <summary>
	/// characterId로 플레이할 캐릭터를 정한다. 서버가 돌려준 캐릭터를 현재 캐릭터로 삼고 그 성장 패키지 정보를 받은 뒤 onSelected를 부른다.
	/// </summary>
	public void SelectCharacter(string characterId, System.Action onSelected)
	{
		SingletonMonoBehaviour<NetworkManager>.Instance.Request(
			"Player/Character/Select",
			MessageData.Data(),
			(string response) =>
			{
				OnSelectCharacter(response, onSelected);
			},
			OnSelectCharacterError,
			SingletonMonoBehaviour<AccountManager>.Instance.id, characterId);
	}

	private void OnSelectCharacter(string response, System.Action onSelected)
	{
		CharacterModel characterModel = JsonMapper.ToObject<CharacterModel>(response);
		if (characterModel == null)
		{
			Debug.LogError("Player/Character/Select: no character");
			return;
		}

		SingletonMonoBehaviour<PlayerManager>.Instance.SelectCharacter(characterModel);

		// 성장 패키지 (레벨업, 공격력 1·2) 의 구매와 받은 보상: 로비의 패키지 팝업이 읽는다.
		CharInfo character = SingletonMonoBehaviour<PlayerManager>.Instance.currentCharacterInfo;
		SingletonMonoBehaviour<NetworkManager>.Instance.RequestAuto("Package/Get/Levelup/Info", MessageData.Data(), (string levelUp) =>
		{
			character.levelUpPackageInfoModel = JsonMapper.ToObject<LevelUpPackageInfoModel>(levelUp);
			SingletonMonoBehaviour<NetworkManager>.Instance.RequestAuto("Package/Get/Powerup/Info", MessageData.Data("type", "powerup1"), (string powerUp1) =>
			{
				character.powerUpPackageInfoModel1 = JsonMapper.ToObject<PowerUpPackageInfoModel>(powerUp1);
				SingletonMonoBehaviour<NetworkManager>.Instance.RequestAuto("Package/Get/Powerup/Info", MessageData.Data("type", "powerup2"), (string powerUp2) =>
				{
					character.powerUpPackageInfoModel2 = JsonMapper.ToObject<PowerUpPackageInfoModel>(powerUp2);
					if (onSelected != null)
					{
						onSelected();
					}
				});
			});
		});
	}

	private bool OnSelectCharacterError(GeneralErrorModel error)
	{
		PopupNotice.Open(PopupNotice.type.NetworkConnectionFail);
		return true;
	}
}
