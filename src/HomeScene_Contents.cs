using System;
using System.Collections;
using System.Collections.Generic;
using MiniJSON;
using UnityEngine;
using UnityEngine.UI;

public class HomeScene_Contents : MonoBehaviour
{
    enum State
    {
        Movie = 0,
        ADV,
        Collection
    }

    private HomeSceneManager Manager
    {
        get
        {
            if (m_Manager == null)
            {
                m_Manager = GetComponent<HomeSceneManager>();
            }
            return m_Manager;
        }
    }

    public void ManualStart()
    {
        m_State = State.ADV;
        m_IsManualStart = true;

        for (int i = 0; i < m_TopUI.Count; i++)
        {
            m_TopUI[i].SetActive(true);
        }
        m_BgManager.ChangeSprite(m_BgSprite);
        ChangeState(m_State);
        m_PointData.UpdatePoint();

        m_SceneManager = Manager;
        m_IsManualStart = false;
    }

    public void ManualEnd()
    {
		for (int i = 0; i < m_TopUI.Count; i++)
		{
			m_TopUI[i].SetActive(false);
		}

		for (int i = 0; i < m_MovieUI.Count; i++)
		{
			m_MovieUI[i].SetActive(false);
		}

        for (int i = 0; i < m_ADVUI.Count; i++)
		{
			m_ADVUI[i].SetActive(false);
		}

        for (int i = 0; i < m_CollectionUI.Count; i++)
		{
			m_CollectionUI[i].SetActive(false);
		}

        for (int i = 0; i < m_DisabledMovieUI.Count; i++)
		{
			m_DisabledMovieUI[i].SetActive(false);
		}

        for (int i = 0; i < m_DisabledADVUI.Count; i++)
        {
            m_DisabledADVUI[i].SetActive(false);
        }

        for (int i = 0; i < m_DisabledCollectionUI.Count; i++)
        {
            m_DisabledCollectionUI[i].SetActive(false);
        }

        m_BgManager.Reset();

        for (int i = m_BindCollectionVoiceList.Count; 0 < i; i--)
        {
            Lib.AudioManager.RemoveCueSheet(m_BindCollectionVoiceList[i-1]);
            string CpkPath = SoundDataName.SoundInstallPath + m_BindCollectionVoiceList[i-1] + ".cpk";
            Lib.AudioManager.UnBindFile(CpkPath);
            m_BindCollectionVoiceList.Remove(m_BindCollectionVoiceList[i-1]);
        }

        Lib.FileManager.UnLoad();

        m_State = State.ADV;
	}

    private IEnumerator CoBindVoiceCollectionData()
    {
        Lib.AudioManager.BindFile(SoundDataName.VoiceCollectionPck.m_InstallPath);
        while (Lib.AudioManager.IsBinding())
        {
            yield return null;
        }
        Lib.AudioManager.AddCueSheet(SoundDataName.VoiceCollection_01_CueSheetName);
        yield return null;
    }

	private void ChangeState(State state)
	{
        if (m_LoadContentsCoroutine != null)
        {
            StopCoroutine(m_LoadContentsCoroutine);
            m_LoadContentsCoroutine = null;
            Manager.OperateCanvasGroup.interactable = true;
            Manager.OperateCanvasGroup.blocksRaycasts = true;
        }
        m_State = state;
		ObjectExtension.DestroyChildren(m_MovieContentsList.transform);
        ObjectExtension.DestroyChildren(m_ADVContentsList.transform);
        ObjectExtension.DestroyChildren(m_CollectionContentsList.transform);
        m_ContentsDataList.Clear();

        ResetIsLoadEndContentsList();

        // ガベコレ呼び出し
        System.GC.Collect();

		switch (m_State)
		{
			case State.Movie:
				{
					for (int i = 0; i < m_MovieUI.Count; i++)
					{
						m_MovieUI[i].SetActive(true);
					}

					for (int i = 0; i < m_ADVUI.Count; i++)
					{
						m_ADVUI[i].SetActive(false);
					}

                    for (int i = 0; i < m_CollectionUI.Count; i++)
                    {
                        m_CollectionUI[i].SetActive(false);
                    }

					for (int i = 0; i < m_DisabledMovieUI.Count; i++)
					{
						m_DisabledMovieUI[i].SetActive(false);
					}

                    for (int i = 0; i < m_DisabledADVUI.Count; i++)
                    {
                        m_DisabledADVUI[i].SetActive(false);
                    }

                    for (int i = 0; i < m_DisabledCollectionUI.Count; i++)
                    {
                        m_DisabledCollectionUI[i].SetActive(false);
                    }

                    if (m_SetupCustomScrollRect_Movie != null)
                    {
                        m_SetupCustomScrollRect_Movie.Init();
                    }

					m_ContentsSwap.SetSwapCondition(true);
					m_ADVSwap.SetSwapCondition(false);
                    m_CollectionSwap.SetSwapCondition(false);
					m_ContentsText.SetSwapCondition(false);
					m_ADVText.SetSwapCondition(true);
                    m_CollectionText.SetSwapCondition(true);

					break;
				}
			case State.ADV:
				{
					for (int i = 0; i < m_MovieUI.Count; i++)
					{
						m_MovieUI[i].SetActive(false);
					}

					for (int i = 0; i < m_ADVUI.Count; i++)
					{
                        m_ADVUI[i].SetActive(true);
					}

					for (int i = 0; i < m_CollectionUI.Count; i++)
					{
						m_CollectionUI[i].SetActive(false);
					}

					for (int i = 0; i < m_DisabledMovieUI.Count; i++)
					{
						m_DisabledMovieUI[i].SetActive(false);
					}

                    for (int i = 0; i < m_DisabledADVUI.Count; i++)
                    {
                        m_DisabledADVUI[i].SetActive(false);
                    }

                    for (int i = 0; i < m_DisabledCollectionUI.Count; i++)
                    {
                        m_DisabledCollectionUI[i].SetActive(false);
                    }

                    if (m_SetupCustomScrollRect_Adv != null)
                    {
                        m_SetupCustomScrollRect_Adv.Init();
                    }

					m_ContentsSwap.SetSwapCondition(false);
					m_ADVSwap.SetSwapCondition(true);
                    m_CollectionSwap.SetSwapCondition(false);
					m_ContentsText.SetSwapCondition(true);
					m_ADVText.SetSwapCondition(false);
                    m_CollectionText.SetSwapCondition(true);

					if(!m_IsManualStart)
					{
						Lib.AudioManager.PlayVoice(SoundDataName.VoiceHome_CueSheetName, SoundDataName.VoiceHome_ContentsADVSelect, 1.0f, -1);
					}

			        break;
				}
			case State.Collection:
				{
				    for (int i = 0; i < m_MovieUI.Count; i++)
				    {
				        m_MovieUI[i].SetActive(false);
				    }

				    for (int i = 0; i < m_ADVUI.Count; i++)
				    {
				        m_ADVUI[i].SetActive(false);
				    }

				    for (int i = 0; i < m_CollectionUI.Count; i++)
				    {
				        m_CollectionUI[i].SetActive(true);
				    }

				    for (int i = 0; i < m_DisabledMovieUI.Count; i++)
				    {
				        m_DisabledMovieUI[i].SetActive(false);
				    }

				    for (int i = 0; i < m_DisabledADVUI.Count; i++)
				    {
				        m_DisabledADVUI[i].SetActive(false);
				    }

				    for (int i = 0; i < m_DisabledCollectionUI.Count; i++)
				    {
				        m_DisabledCollectionUI[i].SetActive(false);
				    }

				    if (m_SetupCustomScrollRect_Collection != null)
				    {
				        m_SetupCustomScrollRect_Collection.Init();
				    }

				    m_ContentsSwap.SetSwapCondition(false);
				    m_ADVSwap.SetSwapCondition(false);
				    m_CollectionSwap.SetSwapCondition(true);
				    m_ContentsText.SetSwapCondition(true);
				    m_ADVText.SetSwapCondition(true);
				    m_CollectionText.SetSwapCondition(false);

				    Lib.AudioManager.PlayVoice(SoundDataName.VoiceHome_CueSheetName, SoundDataName.VoiceHome_ContentsCollectionSelect, 1.0f, -1);

		            break;
				}
		}

        m_LoadContentsCoroutine = StartCoroutine(CoLoadContentsList());
	}

	public void OnClick_MenuButton(int id)
	{
        if ((int)m_State == id)
        {
            return;
        }

        Lib.AudioManager.PlaySE(SoundDataName.System_SE_CueSheetName, SoundDataName.System_SE_144, -1, 1.0f);

		ChangeState((State)id);
	}

	public void OnClick_PreviewButton(int id)
	{
		switch (id)
		{
			case 0:
				{
					m_ImageViewObject.SetActive(true);
					break;
				}
			case 1:
				{
					Lib.AudioManager.PauseBGM(true);
                    #if UNITY_IOS
					Handheld.PlayFullScreenMovie("poka.mp4", Color.black, FullScreenMovieControlMode.CancelOnInput);
                    #endif
                    m_PauseFlag = true;
					break;
				}
		}
	}

	public void OnClick_ImageView()
	{
		m_ImageViewObject.SetActive(false);
	}

    private IEnumerator CoPlayMovie(string fileName)
    {
        GeneralWindowUIControl generalWindowUIData = null;
        generalWindowUIData = Manager.CreateGeneralWindow();
        generalWindowUIData.Title.text = MessageData.m_MSG_INFOTITLE;
        generalWindowUIData.Message.text = MessageData.m_MSG_CONTENTS_FILE_READY;
        while (generalWindowUIData != null)
        {
            yield return null;
        }
        if (!DebugManager.OfflineMode())
        {
            ConnectionManager connectionManager = FindObjectOfType<ConnectionManager>();
            WWWForm postData = new WWWForm();
            postData.AddField("request_type", 2);
            postData.AddField("tag", fileName);
            yield return StartCoroutine(connectionManager.Request(DataPath.APIServerAddress + "/version/getFileVersionList.php", postData));

            if (connectionManager.IsConnectionFailed)
            {
                yield break;
            }

            MsgPack.ObjectPacker packer = new MsgPack.ObjectPacker();
            ConnectionResult<FileVersionData[]> result = null;
            try
            {
                result = packer.Unpack<ConnectionResult<FileVersionData[]>>(connectionManager.GetResult().bytes);
            }
            catch (System.FormatException)
            {
                Debug.LogError(connectionManager.GetResult().text);
                StartCoroutine(SystemViewLayer.CoCreateErrorMessage(MessageData.m_MSG_INFOTITLE, ErrorCodeList.Message + ErrorCodeList.Code.E161));
                yield break;
            }

            if (result == null)
            {
                StartCoroutine(SystemViewLayer.CoCreateErrorMessage(MessageData.m_MSG_INFOTITLE, ErrorCodeList.Message + ErrorCodeList.Code.E161 + "U"));
                yield break;
            }

            if (result.m_Status.m_Code != 200)
            {
                StartCoroutine(SystemViewLayer.CoCreateErrorMessage(MessageData.m_MSG_INFOTITLE, ErrorCodeList.Message + "E" + result.m_Status.m_Code));
                yield break;
            }
                
            yield return StartCoroutine(LoadWait.CoLoadStart(LoadWait.ViewType.FullScreen, LoadWait.InputType.Lock));
            // インストール対象ファイル列挙開始
            Lib.FileInstall.ReadyInstall(1);

            for (int i = 0; i < result.m_Data.Length; ++i)
            {
                string SourcePath = DataPath.ResourceServerAddress + "media/ios/";
                Lib.FileInstall.Install(SourcePath + result.m_Data[i].m_Filename, DataPath.FileInstallPath + result.m_Data[i].m_Filename, result.m_Data[i].m_Version, result.m_Data[i].m_MD5);
            }

            // インストールの完了を待つ
            while (Lib.FileInstall.IsInstalled())
            {
                LoadWait.UpdateBar(Lib.FileInstall.GetProgress()*0.01f);
                if (Lib.FileInstall.IsInstallFailed())
                {
                    LoadWait.LoadEnd();
                    yield break;
                }
                yield return null;
            }
            LoadWait.LoadEnd();
        }

        generalWindowUIData = Manager.CreateGeneralWindow();
        generalWindowUIData.Title.text = MessageData.m_MSG_INFOTITLE;
        generalWindowUIData.Message.text = MessageData.m_MSG_CONTENTS_FILE_STANDBY;
        while (generalWindowUIData != null)
        {
            yield return null;
        }
        
        Lib.AudioManager.PauseBGM(true);

        GameObject canvas = m_SceneManager.GetOperateCanvas().gameObject;
        CriFsBinder binder = null;
        uint bindId = 0;
        bool useCPK = true;

        if (useCPK)
        {
            binder = new CriFsBinder();
            var req = CriFsUtility.BindCpk(binder, SoundDataName.SoundInstallPath + fileName);
            yield return req.WaitForDone(this);
            bindId = req.bindId;
        }

        GameObject movie = Instantiate(m_MoviePrefab) as GameObject;

        movie.transform.SetParent(canvas.transform, false);

        CriManaPlayer player = movie.GetComponent<CriManaPlayer>();

        Material material = new Material(Shader.Find("Standard"));
        UnityEngine.UI.Image image = movie.GetComponent<UnityEngine.UI.Image>();

        image.material = material;
        player.movieMaterial = material;
        fileName = fileName.Split('.')[0];

        player.SetFile(binder, fileName + ".usme", CriManaPlayer.SetMode.New);
        player.Play();

        while (true)
        {
            var status = player.GetStatus();
            if (Input.GetMouseButton(0))
            {
                break;
            }
            else if (status == CriManaPlayer.Status.PlayEnd || status == CriManaPlayer.Status.Error)
            {
                break;
            }
            yield return null;
        }

        DestroyImmediate(material);
        Destroy(movie);

        if (useCPK)
        {
            CriFsBinder.Unbind(bindId);
        }
        Lib.AudioManager.PauseBGM(false);
        yield break;
    }

    public void PlayMovie(int id)
    {
        StartCoroutine(CoInitPlayMovie(id));
    }

    private IEnumerator CoInitPlayMovie(int id)
    {
        if (m_LoadingMovie)
        {
            yield break;
        }

        // 無駄な多重呼び出しを抑制
        m_LoadingMovie = true;
        yield return StartCoroutine(CoPlayMovie(m_ContentsDataList[id].m_Filename + ".cpk"));

        m_LoadingMovie = false;
    }

    public void StartADV(int id)
    {
        Lib.AudioManager.PlaySE(SoundDataName.System_SE_CueSheetName, SoundDataName.System_SE_144, -1, 1.0f);
        Debug.Log("Start ADV[" + m_ContentsDataList[id].m_Filename + "]");
        AdvSceneStarter_HomeScene_Contents.GetInstance().StartAdvSystem(m_ContentsDataList[id].m_Filename);
    }

    public void BuyConfirm(int id)
    {
        Lib.AudioManager.PlaySE(SoundDataName.System_SE_CueSheetName, SoundDataName.System_SE_144, -1, 1.0f);

        if (DebugManager.OfflineMode() == false && UserData.GetInstance().PaidPoint < m_ContentsDataList[id].m_Price)
        {
            GeneralWindowUIControl generalWindowUIData = null;
            generalWindowUIData = m_SceneManager.CreateGeneralWindow();
            generalWindowUIData.Title.text = MessageData.m_MSG_INFOTITLE;
            generalWindowUIData.Message.text = MessageData.m_MSG_BUY_NOT_ENOUGH_EVOLUTA;
            return;
        }

        GeneralConfirmWindowUIControl generalConfirmWindowUIData = m_SceneManager.CreateGeneralConfirmWindow();
        generalConfirmWindowUIData.Title.text = MessageData.m_MSG_INFOTITLE;
        generalConfirmWindowUIData.Message.text = MessageData.m_MSG_BUY_CONFIRM;
        generalConfirmWindowUIData.SetYesEvent(() => { BuyContents(id); });
    }

    public void BuyContents(int id)
    {
        StartCoroutine(CoBuyContents(id));
    }

    private IEnumerator CoBuyContents(int id)
    {
        if (DebugManager.OfflineMode() == false)
        {
            ConnectionManager connectionManager = UnityEngine.Object.FindObjectOfType<ConnectionManager>();
            WWWForm postData = new WWWForm();
            postData.AddField("token", PlayerPrefs.GetString("token"));
            postData.AddField("item_id", m_ContentsDataList[id].m_ContentId);
            yield return StartCoroutine(connectionManager.Request(DataPath.APIServerAddress + "contents/buyContents.php", postData));

            if (connectionManager.IsConnectionFailed)
            {
                Debug.LogError("Connection_Failed");
                yield break;
            }

            MsgPack.ObjectPacker packer = new MsgPack.ObjectPacker();
            ConnectionResult<byte> result = null;
            try
            {
                result = packer.Unpack<ConnectionResult<byte>>(connectionManager.GetResult().bytes);
            }
            catch (System.FormatException)
            {
                Debug.LogError(connectionManager.GetResult().text);
                StartCoroutine(SystemViewLayer.CoCreateErrorMessage(MessageData.m_MSG_INFOTITLE, ErrorCodeList.Message + ErrorCodeList.Code.E126));
                yield break;
            }

            if (result == null)
            {
                StartCoroutine(SystemViewLayer.CoCreateErrorMessage(MessageData.m_MSG_INFOTITLE, ErrorCodeList.Message + ErrorCodeList.Code.E126 + "U"));
                yield break;
            }

            if (result.m_Status.m_Code != 200)
            {
                StartCoroutine(SystemViewLayer.CoCreateErrorMessage(MessageData.m_MSG_INFOTITLE, ErrorCodeList.Message + "E" + result.m_Status.m_Code));
                yield break;
            }
        }
        ContentsMovieItem contentsMovieItemData = m_ContentsDataList[id].m_UIItem.GetComponent<ContentsMovieItem>();
        contentsMovieItemData.UnlockItem();
        GeneralWindowUIControl generalWindowUIData = m_SceneManager.CreateGeneralWindow();
        generalWindowUIData.Title.text = MessageData.m_MSG_INFOTITLE;
        generalWindowUIData.Message.text = MessageData.m_MSG_BUY_SUCCESS;
    }

    public void OnClick_LeftScrollButton(GameObject scrollAreaContents)
    {
        scrollAreaContents.transform.Translate(Vector3.right * 7.7f);
    }

	public void OnClick_RightScrollbutton(GameObject scrollAreaContents)
	{
		scrollAreaContents.transform.Translate(Vector3.left * 7.7f);
	}

    public bool IsLoadEndContentsList
    {
        get
        {
            return m_IsLoadEndContentsList;
        }
    }

    public void ResetIsLoadEndContentsList()
    {
        m_IsLoadEndContentsList = false;
    }

    private IEnumerator CoLoadContentsList()
    {
        switch (m_State)
        {
            case State.Movie:
                {
                    yield return CoLoadMovieList();
                    break;
                }
            case State.ADV:
                {
                    yield return CoLoadADVList();
                    break;
                }
            case State.Collection:
                {
                    yield return CoLoadCollectionList();
                    break;
                }
        }
    }

    private IEnumerator CoLoadMovieList()
    {
        m_IsLoadEndContentsList = false;
        ObjectExtension.DestroyChildren(m_MovieContentsList.transform);

        if (DebugManager.OfflineMode() == false)
        {
            ConnectionManager connectionManager = UnityEngine.Object.FindObjectOfType<ConnectionManager>();
            WWWForm postData = new WWWForm();
            postData.AddField("token", PlayerPrefs.GetString("token"));
            postData.AddField("item_type", 5);
            yield return StartCoroutine(connectionManager.Request(DataPath.APIServerAddress + "contents/getContentsList.php", postData));

            if (connectionManager.IsConnectionFailed)
            {
                Debug.LogError("Connection_Failed");
                yield break;
            }

            MsgPack.ObjectPacker packer = new MsgPack.ObjectPacker();
            ConnectionResult<ContentsData[]> result = null;
            try
            {
                result = packer.Unpack<ConnectionResult<ContentsData[]>>(connectionManager.GetResult().bytes);
            }
            catch (System.FormatException)
            {
                Debug.LogError(connectionManager.GetResult().text);
                StartCoroutine(SystemViewLayer.CoCreateErrorMessage(MessageData.m_MSG_INFOTITLE, ErrorCodeList.Message + ErrorCodeList.Code.E145));
                yield break;
            }

            if (result == null)
            {
                StartCoroutine(SystemViewLayer.CoCreateErrorMessage(MessageData.m_MSG_INFOTITLE, ErrorCodeList.Message + ErrorCodeList.Code.E145 + "U"));
                yield break;
            }

            if (result.m_Status.m_Code != 200)
            {
                StartCoroutine(SystemViewLayer.CoCreateErrorMessage(MessageData.m_MSG_INFOTITLE, ErrorCodeList.Message + "E" + result.m_Status.m_Code));
                yield break;
            }

            for (int i = 0; i < result.m_Data.Length; i++)
            {
                GameObject movieItemPrefab = Instantiate(m_MovieItemPrefab) as GameObject;
                ContentsMovieItem movieItemControl = movieItemPrefab.GetComponent<ContentsMovieItem>();

                movieItemControl.SetContents(m_ContentsDataList.Count, result.m_Data[i].m_Lock, this);
                movieItemControl.Price.text = "x" + result.m_Data[i].m_Price.ToString();
                movieItemControl.ContentsName.text = result.m_Data[i].m_Itemname;
                movieItemControl.transform.SetParent(m_MovieContentsList.transform, false);
                result.m_Data[i].m_UIItem = movieItemControl.gameObject;

                Lib.FileWork loader = Utility.GetContentsThumbnailInfo(result.m_Data[i].m_Filename);
                while (loader.IsLoadEnd() == false)
                {
                    yield return null;
                }
                movieItemControl.Thumbnail.sprite = loader.Sprite;
                m_ContentsDataList.Add(result.m_Data[i]);
            }
        }
        else
        {
            GameObject movieItemPrefab = Instantiate(m_MovieItemPrefab) as GameObject;
            ContentsMovieItem movieItemControl = movieItemPrefab.GetComponent<ContentsMovieItem>();

            ContentsData contentsData = new ContentsData();
            contentsData.m_Filename = "poka";
            contentsData.m_Itemname = "ポーカーフェイス 1";
            contentsData.m_Lock = false;
            contentsData.m_Price = 0;

            movieItemControl.SetContents(m_ContentsDataList.Count, contentsData.m_Lock, this);
            movieItemControl.Price.text = "x" + contentsData.m_Price.ToString();
            movieItemControl.ContentsName.text = contentsData.m_Itemname;
            movieItemControl.transform.SetParent(m_MovieContentsList.transform, false);
            contentsData.m_UIItem = movieItemControl.gameObject;
            m_ContentsDataList.Add(contentsData);

            GameObject movieItemPrefab2 = Instantiate(m_MovieItemPrefab) as GameObject;
            ContentsMovieItem movieItemControl2 = movieItemPrefab2.GetComponent<ContentsMovieItem>();

            ContentsData contentsData2 = new ContentsData();
            contentsData2.m_Filename = "poka";
            contentsData2.m_Itemname = "ポーカーフェイス 2";
            contentsData2.m_Lock = false;
            contentsData2.m_Price = 0;

            movieItemControl2.SetContents(m_ContentsDataList.Count, contentsData2.m_Lock, this);
            movieItemControl2.Price.text = "x" + contentsData2.m_Price.ToString();
            movieItemControl2.ContentsName.text = contentsData2.m_Itemname;
            movieItemControl2.transform.SetParent(m_MovieContentsList.transform, false);
            contentsData2.m_UIItem = movieItemControl2.gameObject;
            m_ContentsDataList.Add(contentsData2);

            GameObject movieItemPrefab3 = Instantiate(m_MovieItemPrefab) as GameObject;
            ContentsMovieItem movieItemControl3 = movieItemPrefab3.GetComponent<ContentsMovieItem>();

            ContentsData contentsData3 = new ContentsData();
            contentsData3.m_Filename = "poka";
            contentsData3.m_Itemname = "ポーカーフェイス 3";
            contentsData3.m_Lock = true;
            contentsData3.m_Price = 3;

            movieItemControl3.SetContents(m_ContentsDataList.Count, contentsData3.m_Lock, this);
            movieItemControl3.Price.text = "x" + contentsData3.m_Price.ToString();
            movieItemControl3.ContentsName.text = contentsData3.m_Itemname;
            movieItemControl3.transform.SetParent(m_MovieContentsList.transform, false);
            contentsData3.m_UIItem = movieItemControl3.gameObject;
            m_ContentsDataList.Add(contentsData3);
        }

        yield return 0;
        yield return 0;

        m_IsLoadEndContentsList = true;
    }

    private IEnumerator CoLoadADVList()
    {
        Manager.OperateCanvasGroup.interactable = false;
        Manager.OperateCanvasGroup.blocksRaycasts = false;

        m_IsLoadEndContentsList = false;
        ObjectExtension.DestroyChildren(m_ADVContentsList.transform);
        if (DebugManager.OfflineMode() == false)
        {
            ConnectionManager connectionManager = UnityEngine.Object.FindObjectOfType<ConnectionManager>();
            WWWForm postData = new WWWForm();
            postData.AddField("token", PlayerPrefs.GetString("token"));
            postData.AddField("item_type", 3);
            yield return StartCoroutine(connectionManager.Request(DataPath.APIServerAddress + "contents/getContentsList.php", postData));

            if (connectionManager.IsConnectionFailed)
            {
                Debug.LogError("Connection_Failed");
                yield break;
            }

            MsgPack.ObjectPacker packer = new MsgPack.ObjectPacker();
            ConnectionResult<ContentsData[]> result = null;
            try
            {
                result = packer.Unpack<ConnectionResult<ContentsData[]>>(connectionManager.GetResult().bytes);
            }
            catch (System.FormatException)
            {
                Debug.LogError(connectionManager.GetResult().text);
                StartCoroutine(SystemViewLayer.CoCreateErrorMessage(MessageData.m_MSG_INFOTITLE, ErrorCodeList.Message + ErrorCodeList.Code.E144));
                yield break;
            }

            if (result == null)
            {
                StartCoroutine(SystemViewLayer.CoCreateErrorMessage(MessageData.m_MSG_INFOTITLE, ErrorCodeList.Message + ErrorCodeList.Code.E144 + "U"));
                yield break;
            }

            if (result.m_Status.m_Code != 200)
            {
                StartCoroutine(SystemViewLayer.CoCreateErrorMessage(MessageData.m_MSG_INFOTITLE, ErrorCodeList.Message + "E" + result.m_Status.m_Code));
                yield break;
            }

            int pageItem = 0;
            GameObject advItemPage = Instantiate(m_ADVItemPagePrefab) as GameObject;
            advItemPage.transform.SetParent(m_ADVContentsList.transform, false);

            for (int i = 0; i < result.m_Data.Length; i++)
            {
                if (pageItem >= 8)
                {
                    advItemPage = Instantiate(m_ADVItemPagePrefab) as GameObject;
                    advItemPage.transform.SetParent(m_ADVContentsList.transform, false);
                    pageItem = 0;
                }
                GameObject advItemPrefab = Instantiate(m_ADVItemPrefab) as GameObject;
                ContentsADVItem advItemControl = advItemPrefab.GetComponent<ContentsADVItem>();

                advItemControl.transform.SetParent(advItemPage.transform, false);
                advItemControl.SetContents(m_ContentsDataList.Count, result.m_Data[i].m_Lock, this);
                advItemControl.ContentsName.text = result.m_Data[i].m_Itemname;
                result.m_Data[i].m_UIItem = advItemControl.gameObject;
                m_ContentsDataList.Add(result.m_Data[i]);
                pageItem++;
            }
        }
        else
        {
            int pageItem = 0;
            GameObject advItemPage = Instantiate(m_ADVItemPagePrefab) as GameObject;
            advItemPage.transform.SetParent(m_ADVContentsList.transform, false);

            for (int i = 0; i < 21; i++)
            {
                if (pageItem >= 8)
                {
                    advItemPage = Instantiate(m_ADVItemPagePrefab) as GameObject;
                    advItemPage.transform.SetParent(m_ADVContentsList.transform, false);
                    pageItem = 0;
                }
                GameObject advItemPrefab = Instantiate(m_ADVItemPrefab) as GameObject;
                ContentsADVItem advItemControl = advItemPrefab.GetComponent<ContentsADVItem>();

                advItemControl.transform.SetParent(advItemPage.transform, false);
                advItemControl.ContentsName.text = "オフラインダミー" + i.ToString("D2");
                pageItem++;
            }
        }

        yield return 0;

        bool tutorialFlag = false;

        if (PlayerPrefs.GetInt(GameId.TutorialType.Contents.ToString()) == 0)
        {
            IEnumerator finishDBTutorial = Manager.CoEndTutorial(GameId.TutorialType.Contents);
            yield return StartCoroutine(finishDBTutorial);
            PlayerPrefs.SetInt(GameId.TutorialType.Contents.ToString(), 1);
            tutorialFlag = (finishDBTutorial.Current is bool) && (bool)finishDBTutorial.Current;
        }

        if (tutorialFlag)
        {
            var tutorialName = string.Format("contents_{0:D2}", 1);
            yield return StartCoroutine(Manager.CoTutorial(tutorialName));
        }

        yield return 0;

        m_IsLoadEndContentsList = true;
        Manager.OperateCanvasGroup.interactable = true;
        Manager.OperateCanvasGroup.blocksRaycasts = true;
    }

    private IEnumerator CoLoadCollectionList()
    {        
        m_IsLoadEndContentsList = false;
        ObjectExtension.DestroyChildren(m_CollectionContentsList.transform);

        string assetBundleName = "ui/contents";
        string loadFileName = "collection_active";
        Lib.FileWork loader_ActiveImage = null;
        if (!DebugManager.UseLocalData())
        {
            loader_ActiveImage = Lib.FileManager.Load(assetBundleName, loadFileName, Lib.AssetFileType.Prefab, Lib.AssetFileStrageType.WWW);
        }
        else
        {
            string filePath = assetBundleName + "/" + loadFileName;
            loader_ActiveImage = Lib.FileManager.Load(filePath, Lib.AssetFileType.Prefab, Lib.AssetFileStrageType.Resources);
        }
        while (!loader_ActiveImage.IsLoadEnd())
        {
            yield return null;
        }
        m_ActiveCollectionImage = loader_ActiveImage.Prefab.GetComponent<UnityEngine.UI.Image>().sprite;

        loadFileName = "collection_select";
        Lib.FileWork loader_SelectImage = null;
        if (!DebugManager.UseLocalData())
        {
            loader_SelectImage = Lib.FileManager.Load(assetBundleName, loadFileName, Lib.AssetFileType.Prefab, Lib.AssetFileStrageType.WWW);
        }
        else
        {
            string filePath = assetBundleName + "/" + loadFileName;
            loader_SelectImage = Lib.FileManager.Load(filePath, Lib.AssetFileType.Prefab, Lib.AssetFileStrageType.Resources);
        }
        while (!loader_SelectImage.IsLoadEnd())
        {
            yield return null;
        }
        m_SelectCollectionImage = loader_SelectImage.Prefab.GetComponent<UnityEngine.UI.Image>().sprite;

        loadFileName = "collection_none";
        Lib.FileWork loader_none = null;
        if (!DebugManager.UseLocalData())
        {
            loader_none = Lib.FileManager.Load(assetBundleName, loadFileName, Lib.AssetFileType.Prefab, Lib.AssetFileStrageType.WWW);
        }
        else
        {
            string filePath = assetBundleName + "/" + loadFileName;
            loader_none = Lib.FileManager.Load(filePath, Lib.AssetFileType.Prefab, Lib.AssetFileStrageType.Resources);
        }
        while (!loader_none.IsLoadEnd())
        {
            yield return null;
        }
        m_DefaultCollectionImage = loader_none.Prefab.GetComponent<UnityEngine.UI.Image>().sprite;
        
        float collectionNum = 0;
        if (DebugManager.OfflineMode() == false)
        {
            ConnectionManager connectionManager = UnityEngine.Object.FindObjectOfType<ConnectionManager>();
            WWWForm postData = new WWWForm();
            postData.AddField("token", PlayerPrefs.GetString("token"));
            postData.AddField("item_type", 6);
            yield return StartCoroutine(connectionManager.Request(DataPath.APIServerAddress + "contents/getContentsList.php", postData));

            if (connectionManager.IsConnectionFailed)
            {
                Debug.LogError("Connection_Failed");
                yield break;
            }

            MsgPack.ObjectPacker packer = new MsgPack.ObjectPacker();
            ConnectionResult<VoiceListInfo> result = null;
            try
            {
                result = packer.Unpack<ConnectionResult<VoiceListInfo>>(connectionManager.GetResult().bytes);
            }
            catch (System.FormatException)
            {
                Debug.LogError(connectionManager.GetResult().text);
                StartCoroutine(SystemViewLayer.CoCreateErrorMessage(MessageData.m_MSG_INFOTITLE, ErrorCodeList.Message + ErrorCodeList.Code.E143));
                yield break;
            }

            if (result == null)
            {
                StartCoroutine(SystemViewLayer.CoCreateErrorMessage(MessageData.m_MSG_INFOTITLE, ErrorCodeList.Message + ErrorCodeList.Code.E143 + "U"));
                yield break;
            }

            if (result.m_Status.m_Code != 200)
            {
                StartCoroutine(SystemViewLayer.CoCreateErrorMessage(MessageData.m_MSG_INFOTITLE, ErrorCodeList.Message + "E" + result.m_Status.m_Code));
                yield break;
            }

            int pageItem = 0;
            GameObject collectionItemPage = Instantiate(m_CollectionItemPagePrefab) as GameObject;
            collectionItemPage.transform.SetParent(m_CollectionContentsList.transform, false);

            collectionNum = result.m_Data.m_VoiceList.Length;
            m_CollectionMaxNum = result.m_Data.m_CollectionMaxNum;
            
            for (int i = 0; i < result.m_Data.m_VoiceList.Length; i++)
                {
                if (pageItem >= 8)
                {
                    collectionItemPage = Instantiate(m_CollectionItemPagePrefab) as GameObject;
                    collectionItemPage.transform.SetParent(m_CollectionContentsList.transform, false);
                    pageItem = 0;
                }
                GameObject collectionItemPrefab = Instantiate(m_CollectionItemPrefab) as GameObject;
                ContentsCollectionItem collectionItemControl = collectionItemPrefab.GetComponent<ContentsCollectionItem>();
                
                collectionItemControl.transform.SetParent(collectionItemPage.transform, false);
                collectionItemControl.Number.text = "No." + result.m_Data.m_VoiceList[i].m_Id.ToString("D3");
                collectionItemControl.Caption = result.m_Data.m_VoiceList[i].m_ItemName;
                
                string limitedCaptionStr = result.m_Data.m_VoiceList[i].m_ItemName;
                if (limitedCaptionStr.Length > 16)
                {
                    limitedCaptionStr = limitedCaptionStr.Substring(0, 16);
                    limitedCaptionStr += "...";
                }
                collectionItemControl.Title.text = limitedCaptionStr;
                
                string cpkName         = result.m_Data.m_VoiceList[i].m_CpkName;
                string sheetName       = result.m_Data.m_VoiceList[i].m_SheetName;
                string queName         = result.m_Data.m_VoiceList[i].m_QueName;
                m_ActiveCollectionId   = result.m_Data.m_EquipVoiceId;
                m_SelectCollectionId   = result.m_Data.m_EquipVoiceId;
                m_CollectionEquipButton.interactable = false;
                collectionItemControl.AddButtonListener(result.m_Data.m_VoiceList[i].m_Id, cpkName, sheetName, queName);
                pageItem++;
            }
        }
        else
        {
            int pageItem = 0;
            GameObject collectionItemPage = Instantiate(m_CollectionItemPagePrefab) as GameObject;
            collectionItemPage.transform.SetParent(m_CollectionContentsList.transform, false);
            Lib.FileWork loader = Lib.FileManager.Load("VoiceCollection.json", Lib.AssetFileType.Text, Lib.AssetFileStrageType.Resources);
            while (loader.IsLoadEnd() == false)
            {
                yield return 0;
            }
            IList table = Json.Deserialize(loader.Text) as IList;
            collectionNum = table.Count;

            for (int i = 0; i < table.Count; ++i)
            {
                IDictionary tableData = (IDictionary)table[i];

                if (pageItem >= 8)
                {
                    collectionItemPage = Instantiate(m_CollectionItemPagePrefab) as GameObject;
                    collectionItemPage.transform.SetParent(m_CollectionContentsList.transform, false);
                    pageItem = 0;
                }
                GameObject collectionItemPrefab = Instantiate(m_CollectionItemPrefab) as GameObject;
                ContentsCollectionItem collectionItemControl = collectionItemPrefab.GetComponent<ContentsCollectionItem>();
                
                collectionItemControl.transform.SetParent(collectionItemPage.transform, false);
                collectionItemControl.Number.text = "No." + i.ToString("D3");
                collectionItemControl.Title.text = "？？？";
                int iD = -1;
                if (tableData["#ID"]!=null)
                {
                    collectionItemControl.Number.text = "No." + (string)tableData["#ID"];
                    iD = int.Parse((string)tableData["#ID"]);
                }
                if (tableData["#caption"]!=null)
                {
                    collectionItemControl.Title.text = (string)tableData["#caption"];
                }
                string cpkName   = null;
                string sheetName = null;
                string queName   = null;
                if (tableData["#cpkName"]!=null)
                {
                    cpkName   = (string)tableData["#cpkName"];
                }
                if (tableData["#SheetName"]!=null)
                {
                    sheetName = (string)tableData["#SheetName"];
                }
                if (tableData["#QueName"]!=null)
                {
                    queName   = (string)tableData["#QueName"];
                }
                collectionItemControl.AddButtonListener(iD, cpkName, sheetName, queName);
                pageItem++;
            }
            yield return null;
        }

        yield return 0;

        UpdateVoiceCollectionItems();

        m_CollectionBarGauge.Init(BarGauge.Type.FillAmount, 0);
        m_CollectionBarGauge.UpdateBar(collectionNum/m_CollectionMaxNum);
        int collectionRate = (int)((collectionNum/m_CollectionMaxNum)*100);
        m_CollectionGaugeText.text = collectionRate.ToString()+"%";

        m_CollectionScrollRect = m_SetupCustomScrollRect_Collection.GetComponent<CustomScrollRect>();
        m_CollectionPageIndex = m_CollectionScrollRect.CurrentPageIndex(true)+1;
        m_CollectionPageText.text = m_CollectionPageIndex.ToString() + "/" + m_CollectionScrollRect.HorizontalMaxPage.ToString();

        m_IsLoadEndContentsList = true;
    }

    public void OnClick_EquipCollection()
    {
        StartCoroutine(CoEquipCollection());
    }
    
    private IEnumerator CoEquipCollection()
    {
        ConnectionManager connectionManager = UnityEngine.Object.FindObjectOfType<ConnectionManager>();
        WWWForm postData = new WWWForm();
        postData.AddField("token", PlayerPrefs.GetString("token"));
        postData.AddField("voice_id", m_ActiveCollectionId);
        yield return StartCoroutine(connectionManager.Request(DataPath.APIServerAddress + "contents/setCollection.php", postData));

        if (connectionManager.IsConnectionFailed)
        {
            yield break;
        }

        MsgPack.ObjectPacker packer = new MsgPack.ObjectPacker();
        ConnectionResult<byte> result = null;
        try
        {
            result = packer.Unpack<ConnectionResult<byte>>(connectionManager.GetResult().bytes);
        }
        catch (System.FormatException)
        {
            StartCoroutine(SystemViewLayer.CoCreateErrorMessage(MessageData.m_MSG_INFOTITLE, ErrorCodeList.Message + ErrorCodeList.Code.E140));
            yield break;
        }

        if (result == null)
        {
            StartCoroutine(SystemViewLayer.CoCreateErrorMessage(MessageData.m_MSG_INFOTITLE, ErrorCodeList.Message + ErrorCodeList.Code.E140 + "U"));
            yield break;
        }

        if (result.m_Status.m_Code != 200)
        {
            StartCoroutine(SystemViewLayer.CoCreateErrorMessage(MessageData.m_MSG_INFOTITLE, ErrorCodeList.Message + "E" + result.m_Status.m_Code));
            yield break;
        }

        m_SelectCollectionId = m_ActiveCollectionId;
        m_CollectionEquipButton.interactable = false;

        UpdateVoiceCollectionItems();
    }

    
    public void OnClick_VoiceCollectionItem(int id, string cpkName, string sheetName, string queName)
    {
        // 装備ボタンの有効無効チェック
        if (id == m_SelectCollectionId)
        {
            m_ActiveCollectionId = id;
            m_CollectionEquipButton.interactable = false;
        }
        else
        {
            m_ActiveCollectionId = id;
            m_CollectionEquipButton.interactable = true;
        }

        UpdateVoiceCollectionItems();

        if (sheetName==null)
        {
            return;
        }
        
        if (queName==null)
        {
            return;
        }
        
        Lib.AudioManager.FadeOutSE(-1, 0.1f);
        StartCoroutine(CoBindPlayVoiceCollectionItem(cpkName, sheetName, queName));
    }

    private IEnumerator CoBindPlayVoiceCollectionItem(string cpkName, string sheetName, string queName)
    {
        string CpkPath = SoundDataName.SoundInstallPath + cpkName + ".cpk";
        if (Lib.AudioManager.CheckBindFile(CpkPath) == false)
        {
            if (m_MaxBindNum <= m_BindCollectionVoiceList.Count)
            {
                Lib.AudioManager.RemoveCueSheet(m_BindCollectionVoiceList[0]);
                string removeCpkPath = SoundDataName.SoundInstallPath + m_BindCollectionVoiceList[0] + ".cpk";
                Lib.AudioManager.UnBindFile(removeCpkPath);
                m_BindCollectionVoiceList.Remove(m_BindCollectionVoiceList[0]);
            }

            Lib.AudioManager.BindFile(CpkPath);
            while (Lib.AudioManager.IsBinding())
            {
                yield return null;
            }
            Lib.AudioManager.AddCueSheet(sheetName);

            m_BindCollectionVoiceList.Add(cpkName);
        }
        Lib.AudioManager.PlayVoice(sheetName, queName, 1.0f, -1);
        yield return null;
    }

    private void UpdateVoiceCollectionItems()
    {
        ContentsCollectionItem[] itemList = m_CollectionContentsList.GetComponentsInChildren<ContentsCollectionItem>();

        for (int i = 0; i < itemList.Length; i++)
        {
            bool flag = false;

            if (itemList[i].ID == m_ActiveCollectionId)
            {
                itemList[i].Image.sprite = m_ActiveCollectionImage;
                m_ActiveCollectionText.text = itemList[i].Caption;
                m_ActiveCollectionNoText.text = itemList[i].Number.text;
                flag = true;
            }

            if (itemList[i].ID == m_SelectCollectionId)
            {
                itemList[i].Image.sprite = m_SelectCollectionImage;
                flag = true;
            }

            if (flag == false)
            {
                itemList[i].Image.sprite = m_DefaultCollectionImage;
            }
        }
    }

    private void Update()
    {
        if (m_CollectionScrollRect!=null)
        {
            int currentPageIndex = m_CollectionScrollRect.CurrentPageIndex(true)+1;
            if (currentPageIndex!=m_CollectionPageIndex || m_CollectionPageIndexMax != m_CollectionScrollRect.HorizontalMaxPage)
            {
                m_CollectionPageIndex = currentPageIndex;
                m_CollectionPageText.text = m_CollectionPageIndex.ToString() + "/" + m_CollectionScrollRect.HorizontalMaxPage.ToString();
                m_CollectionPageIndexMax = m_CollectionScrollRect.HorizontalMaxPage;
            }
        }
    }

    public static HomeScene_Contents GetInstance()
    {
        if (m_Instance == null)
        {
            m_Instance = FindObjectOfType<HomeScene_Contents>();
        }

        return m_Instance;
    }

    private void OnDestroy()
    {
        m_Instance = null;
    }

    [SerializeField] private HomeScene_Contents.State m_State = State.ADV;
    [SerializeField] private HomeSceneManager m_SceneManager = null;

    [SerializeField] private SetupCustomScrollRect_Contents m_SetupCustomScrollRect_Adv               = null;
    [SerializeField] private SetupCustomScrollRect_Contents m_SetupCustomScrollRect_Movie             = null;
    [SerializeField] private SetupCustomScrollRect_Contents m_SetupCustomScrollRect_Collection = null;

    [SerializeField] private GameObject m_MovieContentsList     = null;
    [SerializeField] private GameObject m_ADVContentsList       = null;
    [SerializeField] private GameObject m_CollectionContentsList = null;
    [SerializeField] private GameObject m_ImageViewObject = null;

    [SerializeField] private HomeScene_BGManager m_BgManager = null;
    [SerializeField] private Sprite m_BgSprite = null;

    [SerializeField] private Lib.ImageSwap m_ContentsSwap = null;
    [SerializeField] private Lib.ImageSwap m_ADVSwap = null;
    [SerializeField] private Lib.ImageSwap m_CollectionSwap = null;
    [SerializeField] private Lib.TextColorSwap m_ContentsText = null;
    [SerializeField] private Lib.TextColorSwap m_ADVText = null;
    [SerializeField] private Lib.TextColorSwap m_CollectionText = null;
    [SerializeField] private List<GameObject> m_TopUI = new List<GameObject>(), m_MovieUI = new List<GameObject>(), m_ADVUI = new List<GameObject>(), m_CollectionUI = new List<GameObject>();
    [SerializeField] private List<GameObject> m_DisabledMovieUI = new List<GameObject>(), m_DisabledADVUI = new List<GameObject>(), m_DisabledCollectionUI = new List<GameObject>();
    [SerializeField] private List<ContentsData> m_ContentsDataList = new List<ContentsData>();

    [SerializeField] private PointUIControl m_PointData = new PointUIControl();

    [SerializeField] private GameObject m_MovieItemPrefab           = null;
    [SerializeField] private GameObject m_ADVItemPrefab             = null;
    [SerializeField] private GameObject m_ADVItemPagePrefab         = null;
    [SerializeField] private GameObject m_CollectionItemPrefab      = null;
    [SerializeField] private GameObject m_CollectionItemPagePrefab  = null;
    [SerializeField] private GameObject m_MoviePrefab               = null;
    [SerializeField] private bool m_LoadingMovie = false;

    [SerializeField] private Sprite m_ActiveCollectionImage;
    [SerializeField] private Sprite m_SelectCollectionImage;
    [SerializeField] private Sprite m_DefaultCollectionImage;
    [SerializeField] private int m_ActiveCollectionId = 1;
    [SerializeField] private int m_SelectCollectionId = 1;
    CustomScrollRect m_CollectionScrollRect;
    [SerializeField] private Button m_CollectionEquipButton;
    [SerializeField] private Text m_ActiveCollectionText;
    [SerializeField] private Text m_ActiveCollectionNoText;
    [SerializeField] private Text m_SelectCollectionText;
    [SerializeField] private Text m_SelectCollectionNoText;
    [SerializeField] private Text m_CollectionGaugeText;
    [SerializeField] private BarGauge m_CollectionBarGauge;
    [SerializeField] private Text m_CollectionPageText;
    private int  m_CollectionPageIndex;
    private int  m_CollectionPageIndexMax;

    [SerializeField] private List<string> m_BindCollectionVoiceList = new List<string>();
    [SerializeField] private int m_MaxBindNum = 2;
    private int  m_CollectionMaxNum = 164;

    private bool m_PauseFlag    = false;
    private bool m_IsManualStart=false;
    
    private HomeSceneManager m_Manager;
    private static HomeScene_Contents m_Instance = null;

    private bool m_IsLoadEndContentsList = false;
    private Coroutine m_LoadContentsCoroutine = null;
}
