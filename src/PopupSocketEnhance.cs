/*
 * Builds and drives a popup that previews one enhancement of a socket item or an opal and then
 * sends the enhance request. OnSetData shows the popup and hands off to showEnhanceSocket or
 * showEnhanceOpal. Each fills the target, result and material slots, loads gold, cash and lapis
 * costs from static tables, computes a success percentage including any event bonus, and lays out
 * the buttons. Costs, rateValue, enhanceAllCount and the two unique ids stay in fields for
 * OnCheckEnhanceAll and OnClickEvent to read later. Whether goEnhanceAllLeft is active acts as the
 * enhance-all mode flag that sets how many enhancements a request asks for.
 */
using UnityEngine;
using Lobby;

public class PopupSocketEnhance : PopupWindow
{
    /// <summary>
    /// Number of enhancements one enhance-all request performs. Only showEnhanceSocket overwrites
    /// it, so the initial 1 holds until that runs.
    /// </summary>
    [HideInInspector]
    public int enhanceAllCount = 1;
    /// <summary>
    /// Member names must match the clicked GameObject names exactly, because OnClickEvent turns
    /// _go.name into this enum with Enum.Parse, which throws on a name it does not know.
    /// </summary>
    enum ButtonType
    {
        Button_EnhanceCash,
        Button_EnhanceGold,
        Lock_EnhanceAll
    }

    /// <summary>
    /// Bounds on the enhance-all count from the inventory manager. Below the minimum, enhance-all
    /// is locked. Above the maximum, the count is capped before being halved.
    /// </summary>
    private int enhanceAllMinCount = 4;
    private int enhanceAllMaxCount = 40;

    public GameObject lapisInfo;
    public GameObject maxLeft;
    public GameObject maxRight;
    public GameObject maxLapisInfo;

    public UISprite bgBack;
    public UISprite bgBackLine;
    public UISprite bgBackBox;

    public GameObject iconEnhanceUpEvent;

    public GameObject TargetSlot;
    public GameObject MaterialSlot;
    public GameObject ResultSlot;
    public GameObject LapisSlot;
    public GameObject RateGold;
    public GameObject RateCash;
    public GameObject Icon_CashLock;

    public UILabel Label_Lapis;
    public UILabel Label_Gold;
    public UILabel Label_Cash;
    public UILabel Label_EnhanceDesc;
    public UILabel Label_EnhancementStoneLevel;
    public UILabel Label_EnhancementStoneCount;
    public UILabel Label_EnhancementStoneNone;

    public GameObject goEnhanceAllLeft;
    public GameObject goEnhanceAllRight;
    public UIToggle checkEnhanceAll;
    public GameObject lockEnhanceAll;

    public GameObject buttonGold;
    public GameObject labelRateGold;

    public GameObject buttonCash;
    public GameObject labelRateCash;

    /// <summary>
    /// Ids passed with every enhance request. MaterialUniqueId is -1 whenever no specific inventory
    /// item has been chosen as material.
    /// </summary>
    private long TargetUniqueId;
    private long MaterialUniqueId;

    /// <summary>
    /// Looked up by name in Awake rather than assigned in the inspector.
    /// </summary>
    private UILabel Label_NotEnoughEnhMaterial;

    /// <summary>
    /// Costs loaded for the item currently shown. OnCheckEnhanceAll, OnSetItemSlot,
    /// OnSetIsMaxEnhanced, OnErrorNotEnoughLapis and OnClickEvent all read them, so a show method
    /// must fill them before those run. A negative cash value is displayed as 0 and shows the cash
    /// lock icon.
    /// </summary>
    private int requiredGold;
    private int requiredCash;
    private int requiredLapis;
    /// <summary>
    /// Displayed success percentage including any event bonus. Non-opal items use it to lock
    /// enhance-all when it is below 100.
    /// </summary>
    private int rateValue;

    /// <summary>
    /// Name plus " +level" text from the last call to OnSetItemSlot on any slot other than
    /// ResultSlot. It fills the enhance-all description.
    /// </summary>
    private string targetSockerName = string.Empty;
    /// <summary>
    /// Shared scratch buffer. Every use clears it with Length = 0 first, so nothing written to it
    /// survives between calls.
    /// </summary>
    private System.Text.StringBuilder builder = new System.Text.StringBuilder();

    private void Awake()
    {
        // The toggle's onChange runs OnCheckEnhanceAll. OnSetEnhanceLock also calls it directly
        // after changing the toggle value.
        EventDelegate.Add( checkEnhanceAll.onChange, new EventDelegate.Callback( OnCheckEnhanceAll ) );

        // The cash path is always labeled 100%. Only the gold rate label is recomputed per item.
        RateCash.GetComponentInChildren<UILabel>().text = string.Format( Locale.Locale.Localize( "UI.Socket.Enhance.Rate" ), "100%" );

        // GetComponentsInChildren without includeInactive returns only active labels.
        // Label_NotEnoughEnhMaterial must be active under MaterialSlot at Awake, or the field
        // stays null while the material methods still call through it.
        UILabel[] labels = MaterialSlot.GetComponentsInChildren<UILabel>();
        foreach( UILabel label in labels )
        {
            if( label.name == "Label_NotEnoughEnhMaterial" ) Label_NotEnoughEnhMaterial = label;
        }
    }

    /// <summary>
    /// Syncs the enhance-all panels with the toggle and rewrites the cost and description labels.
    /// For example, requiredGold 1000 with enhanceAllCount 5 shows 5000, and the description
    /// receives the name, 5 and 10 (count doubled).
    /// </summary>
    private void OnCheckEnhanceAll()
    {
        goEnhanceAllLeft.SetActive( checkEnhanceAll.value );
        goEnhanceAllRight.SetActive( checkEnhanceAll.value );

        // The left panel's active state, not the toggle, is what OnClickEvent later checks to
        // choose between enhanceAllCount and a single enhancement.
        if( goEnhanceAllLeft.activeSelf )
        {
            UILabel[] labels = goEnhanceAllLeft.GetComponentsInChildren<UILabel>();
            foreach( var label in labels ) label.text = enhanceAllCount.ToString();

            UILabel[] labels1 = goEnhanceAllRight.GetComponentsInChildren<UILabel>();
            foreach( var label in labels1 ) label.text = enhanceAllCount.ToString();

            Label_Gold.text = Locale.Locale.GetFormattedNumber( requiredGold * enhanceAllCount );
            // Multiplying by a positive count keeps the sign, so a negative per-use cash cost
            // still shows "0".
            Label_Cash.text = requiredCash * enhanceAllCount < 0 ? "0" : ( requiredCash * enhanceAllCount ).ToString();

            Label_EnhanceDesc.text = string.Format( Locale.Locale.Localize( "UI.Socket.Enhance.DescAll" ), targetSockerName, enhanceAllCount, enhanceAllCount * 2 );
        }
        else
        {
            Label_Gold.text = Locale.Locale.GetFormattedNumber( requiredGold );
            Label_Cash.text = requiredCash < 0 ? "0" : requiredCash.ToString();
            Label_EnhanceDesc.text = Locale.Locale.Localize( "UI.Socket.Enhance.Desc" );
        }
    }

    /// <summary>
    /// Entry point. The popup is shown first and then filled. isOpal chooses between the opal flow,
    /// keyed on absorbInfo[0].value, and the socket flow, keyed on enhanceLevel.
    /// </summary>
    public void OnSetData( Lobby.Inventory.SlotData slotData, bool isOpal )
    {
        Show();

        if( isOpal ) showEnhanceOpal( slotData );
        else showEnhanceSocket( slotData );
    }

    /// <summary>
    /// Fills the popup for a socket or opal-category item whose level is its enhanceLevel. Costs
    /// come from the socket enhancement table, and the probability for SOCKET_OPAL items comes from
    /// the opal step table instead.
    /// </summary>
    private void showEnhanceSocket( Lobby.Inventory.SlotData slotData )
    {
        // Enhance-all panels start hidden. OnSetEnhanceLock near the end re-shows them for
        // non-opal items that pass the lock test.
        goEnhanceAllLeft.SetActive( false );
        goEnhanceAllRight.SetActive( false );

        int enhanceCount = SingletonMonoBehaviour<InventoryManager>.Instance.GetSocketEnhanceAllCount( slotData.itemData.Id, slotData.enhanceLevel, slotData.UniqueId );

        // Example: enhanceCount 10 gives totalCount 10 and enhanceAllCount 5. Likewise 50 caps to
        // 40 giving 20, and 3 falls to 1 giving 0. That happens through integer division before
        // FloorToInt, and enhance-all is locked in that case anyway.
        int totalCount = enhanceCount >= enhanceAllMinCount ? enhanceCount >= enhanceAllMaxCount ? enhanceAllMaxCount : enhanceCount : 1;
        enhanceAllCount = Mathf.FloorToInt( totalCount / 2 );

        // The result preview is a fresh slot for the same item id, one level higher and in the
        // same Part. The unique id is not carried over.
        Lobby.Inventory.SlotData enhanceData = new Lobby.Inventory.SlotData( slotData.itemData.Id );
        enhanceData.enhanceLevel = slotData.enhanceLevel + 1;
        enhanceData.Part = slotData.Part;

        // Target must be set before Result. OnSetItemSlot records targetSockerName only from
        // non-result slots.
        OnSetItemSlot( TargetSlot, slotData );
        OnSetItemSlot( ResultSlot, enhanceData );

        TargetUniqueId = slotData.UniqueId;
        // Reset until OnSetMaterialData(slotData) picks an inventory item.
        MaterialUniqueId = -1;

        UISocketManager.Instance.UI_GetSocektEnhanceMaterial( TargetUniqueId, slotData.enhanceLevel );

        // Costs and base probability come from the row for the current level, not the resulting
        // level.
        StaticData.SocketEnhancement.SocketEnhancementData data = UISocketManager.Instance.UI_GetEnhancementData( slotData.enhanceLevel );

        requiredGold = data.gold;
        requiredCash = data.cash;
        requiredLapis = data.lapis;

        float prob = data.probability;

        // Opal-category sockets replace the table probability with one chosen by the enhancement
        // stone level.
        if( slotData.itemData.EquipInfo.Category == StaticData.ItemData.Equip.CategoryType.SOCKET_OPAL )
        {
            int ticketLevel = SingletonMonoBehaviour<InventoryManager>.Instance.GetCharacterTicketLevel( "SOCKET_ENHANCEMENT_STONE" );
            // With no stones owned, the stone level counts as 0, which drives idx toward the low
            // clamp.
            if( SingletonMonoBehaviour<InventoryManager>.Instance.GetCharacterTicketCount( "SOCKET_ENHANCEMENT_STONE" ) == 0 )
            {
                ticketLevel = 0;
            }

            // Example: stone level 5 and enhanceLevel 3 give 10 - 4 = 6. If
            // stepInfos[0].ingredientLevel is 2, idx is 4. The clamp to 0..8 requires stepInfos to
            // hold at least nine entries.
            int ingredientLevel = ticketLevel * 2 - ( slotData.enhanceLevel + 1 );
            int idx = ingredientLevel - SingletonMonoBehaviour<StaticData.StaticDataManager>.Instance.opalEnhancementProbInfo.stepInfos[0].ingredientLevel;
            if( idx <= 0 ) idx = 0;
            if( idx >= 8 ) idx = 8;

            prob = SingletonMonoBehaviour<StaticData.StaticDataManager>.Instance.opalEnhancementProbInfo.stepInfos[idx].probability;
        }

        // Any lapis cost switches the popup to the wide layout with the lapis slot. requiredLapis
        // must already be set at this point.
        OnSetIsMaxEnhanced( requiredLapis > 0 );

        // Opal-category items get a single centered gold button and no enhance-all checkbox. Other
        // items show the gold and cash buttons side by side at x = -195 and the cash column.
        if( slotData.itemData.EquipInfo.Category == StaticData.ItemData.Equip.CategoryType.SOCKET_OPAL )
        {
            labelRateCash.SetActive( false );
            buttonCash.SetActive( false );

            labelRateGold.transform.localPosition = new Vector3( 0, -190, 0 );
            buttonGold.transform.localPosition = new Vector3( 0, -250, 0 );

            lockEnhanceAll.SetActive( false );
            checkEnhanceAll.gameObject.SetActive( false );
        }
        else
        {
            labelRateCash.SetActive( true );
            buttonCash.SetActive( true );

            labelRateGold.transform.localPosition = new Vector3( -195, -190, 0 );
            buttonGold.transform.localPosition = new Vector3( -195, -250, 0 );

            lockEnhanceAll.SetActive( false );
            checkEnhanceAll.gameObject.SetActive( true );
        }

        // The event icon appears only when the manager's rate multiplier exceeds 100. Its label
        // shows the excess, e.g. 150 shows 50.
        iconEnhanceUpEvent.SetActive( UISocketManager.Instance.rateValue > 100 );
        if( iconEnhanceUpEvent.activeSelf )
        {
            UILabel[] labels = iconEnhanceUpEvent.GetComponentsInChildren<UILabel>();
            foreach( var label in labels )
            {
                if( label.name == "Label_EnhanceRateUp" )
                {
                    label.text = string.Format( Locale.Locale.Localize( "UI.Event.EnhanceRateUp" ), ( UISocketManager.Instance.rateValue - 100 ).ToString() );
                    break;
                }
            }
        }

        // Base rate text in NGUI color tags. For example, probability 0.375 gives "37%", and
        // anything below 0.01 gives "~1%".
        builder.Length = 0;
        builder.Append( "[e7e93c]" );
        if( prob < 0.01 ) builder.Append( "~1" );
        else builder.Append( Mathf.FloorToInt( prob * 100.0f ) );
        builder.Append( "%" );
        builder.Append( "[-]" );

        // An opal-category item with no stones shows no rate at all.
        string rateText;
        if( ( slotData.itemData.EquipInfo.Category == StaticData.ItemData.Equip.CategoryType.SOCKET_OPAL )
            && ( SingletonMonoBehaviour<InventoryManager>.Instance.GetCharacterTicketCount( "SOCKET_ENHANCEMENT_STONE" ) <= 0 ) )
        {
            rateText = string.Empty;
        }
        else
        {
            rateText = builder.ToString();
        }

        rateValue = Mathf.FloorToInt( prob * 100.0f );

        // Event bonus: dif = floor(p*100*rate/100 - p*100). With probability 0.4 and rate 150 that
        // is 60 - 40 = 20, shown as "40" then "+20%" in a second color, and rateValue becomes 60.
        // This branch replaces rateText even when it was emptied above, and it shows 0 rather than
        // "~1" for tiny probabilities.
        if( UISocketManager.Instance.rateValue > 100 )
        {
            int dif = Mathf.FloorToInt( ( prob * 100.0f ) * UISocketManager.Instance.rateValue / 100.0f - ( prob * 100 ) );

            builder.Length = 0;
            builder.Append( "[e7e93c]" );
            builder.Append( Mathf.FloorToInt( prob * 100.0f ) );
            builder.Append( "[-]" );
            builder.Append( "[35e0ff]" );
            builder.Append( "+" );
            builder.Append( dif );
            builder.Append( "%" );
            builder.Append( "[-]" );

            rateText = builder.ToString();

            rateValue = Mathf.FloorToInt( prob * 100.0f ) + dif;
        }

        // The chosen rate text is inserted into the localized rate format and colored as a whole.
        builder.Length = 0;
        builder.Append( "[e7e93c]" );
        builder.Append( string.Format( Locale.Locale.Localize( "UI.Socket.Enhance.Rate" ), rateText ) );
        builder.Append( "[-]" );

        RateGold.GetComponentInChildren<UILabel>().text = builder.ToString();

        Label_Gold.text = Locale.Locale.GetFormattedNumber( requiredGold );
        Label_Cash.text = requiredCash < 0 ? "0" : requiredCash.ToString();
        // A negative cash cost marks cash enhancement as unavailable with the lock icon.
        Icon_CashLock.SetActive( requiredCash < 0 );

        // Only non-opal items evaluate the enhance-all lock. It locks when the rate is under 100%
        // or fewer than enhanceAllMinCount enhancements are possible. OnSetEnhanceLock then
        // refreshes costs through OnCheckEnhanceAll.
        if( slotData.itemData.EquipInfo.Category == StaticData.ItemData.Equip.CategoryType.SOCKET_OPAL )
        {
            Label_EnhanceDesc.text = Locale.Locale.Localize( "UI.Socket.Enhance.Desc" );
        }
        else
        {
            OnSetEnhanceLock( rateValue < 100 || enhanceCount < enhanceAllMinCount );
        }
    }

    /// <summary>
    /// Fills the popup for an opal whose level is absorbInfo[0].value, so absorbInfo must hold at
    /// least one entry. The layout is always the single gold button with no enhance-all mode, and
    /// the material slot always shows the enhancement stone state.
    /// </summary>
    private void showEnhanceOpal( Lobby.Inventory.SlotData slotData )
    {
        goEnhanceAllLeft.SetActive( false );
        goEnhanceAllRight.SetActive( false );

        Lobby.Inventory.SlotData enhanceData = new Lobby.Inventory.SlotData( slotData.itemData.Id );
        enhanceData.Part = slotData.Part;

        ItemSlot targetSlot = TargetSlot.GetComponentInChildren<ItemSlot>();

        UILabel[] targeLabels = TargetSlot.GetComponentsInChildren<UILabel>();
        foreach( var label in targeLabels )
        {
            if( label.name == "Label_ItemName" )
            {
                // The name label shows the opal level instead of the item name.
                label.text = string.Format( Locale.Locale.Localize( "UI.Enahnce.Socket.Opal.Level" ), slotData.absorbInfo[0].value.ToString() );
                break;
            }
        }

        targetSlot.SetItemSlotInfo( slotData );
        targetSlot.SetEquip( false );
        targetSlot.SetIsEquip( false );

        ItemSlot resultSlot = ResultSlot.GetComponentInChildren<ItemSlot>();

        UILabel[] resultLabels = ResultSlot.GetComponentsInChildren<UILabel>();
        foreach( var label in resultLabels )
        {
            if( label.name == "Label_ItemName" )
            {
                label.text = string.Format( Locale.Locale.Localize( "UI.Enahnce.Socket.Opal.Level" ), ( slotData.absorbInfo[0].value + 1 ).ToString() );
                break;
            }
        }

        // The result slot gets a clone of the target, and its absorb level is then raised by one
        // for the preview.
        resultSlot.SetItemSlotInfo( slotData.Clone() );
        resultSlot.itemSlotInfo.absorbInfo[0].value = slotData.absorbInfo[0].value + 1;
        resultSlot.SetEquip( false );
        resultSlot.SetIsEquip( false );


        TargetUniqueId = slotData.UniqueId;

        ItemSlot materialSlot = MaterialSlot.GetComponentInChildren<ItemSlot>();

        UILabel[] materialLabels = MaterialSlot.GetComponentsInChildren<UILabel>();
        // The material slot shows either the owned enhancement stones, with level and count, or an
        // empty "none" state when the count is zero or less.
        foreach( var label in materialLabels )
        {
            if( label.name == "Label_ItemName" )
            {
                Label_EnhancementStoneCount.gameObject.SetActive( true );

                if( SingletonMonoBehaviour<InventoryManager>.Instance.GetCharacterTicketCount( "SOCKET_ENHANCEMENT_STONE" ) <= 0 )
                {
                    materialSlot.SetItemNull();
                    label.text = Locale.Locale.Localize( "UI.Socket.Opal.EnhancementStone.None" ).ToString();
                    Label_EnhancementStoneCount.text = string.Empty;
                    Label_EnhancementStoneLevel.gameObject.SetActive( false );
                    Label_EnhancementStoneNone.gameObject.SetActive( true );
                }
                else
                {
                    Label_EnhancementStoneLevel.gameObject.SetActive( true );
                    Label_EnhancementStoneNone.gameObject.SetActive( false );

                    Label_EnhancementStoneCount.text = SingletonMonoBehaviour<InventoryManager>.Instance.GetCharacterTicketCount( "SOCKET_ENHANCEMENT_STONE" ).ToString();
                    Label_EnhancementStoneLevel.text = SingletonMonoBehaviour<InventoryManager>.Instance.GetCharacterTicketLevel( "SOCKET_ENHANCEMENT_STONE" ).ToString();

                    Lobby.Inventory.SlotData socketEnhanceStone = new Lobby.Inventory.SlotData( "SOCKET_ENHANCEMENT_STONE" );
                    socketEnhanceStone.enhanceLevel = SingletonMonoBehaviour<InventoryManager>.Instance.GetCharacterTicketLevel( "SOCKET_ENHANCEMENT_STONE" );
                    socketEnhanceStone.StackCount = SingletonMonoBehaviour<InventoryManager>.Instance.GetCharacterTicketCount( "SOCKET_ENHANCEMENT_STONE" );
                    // The slot's enhance label is cleared before SetItemSlotInfo runs with the
                    // stone's enhanceLevel.
                    materialSlot.labelEnhance.text = string.Empty;

                    materialSlot.SetItemSlotInfo( socketEnhanceStone );

                    label.text = string.Format( Locale.Locale.Localize( "UI.Socket.Opal.EnhancementStone" ).ToString(), SingletonMonoBehaviour<InventoryManager>.Instance.GetCharacterTicketLevel( "SOCKET_ENHANCEMENT_STONE" ).ToString() );
                }
            }
        }

        // The cost table depends on the active tab. The ENHANCE tab reads the absorbed-opal table
        // at level minus 40, e.g. level 42 reads entry 2. Other tabs index
        // opalEnhancement.stepDataList directly by level.
        if( SingletonMonoBehaviour<UISocketManager>.Instance.currentTab == UISocketManager.TabMenuType.ENHANCE )
        {
            StaticData.ItemExAbsorbOpalEnhancement.ItemExAbsorbOpalEnhancementData data = SingletonMonoBehaviour<UISocketManager>.Instance.UI_GetExAbsorbOpalEnhancementData( slotData.absorbInfo[0].value - 40 );
            requiredGold = data.gold;
            requiredCash = data.cash;
            requiredLapis = data.lapis;
        }
        else
        {
            StaticData.SocketEnhancement.SocketEnhancementData data = SingletonMonoBehaviour<StaticData.StaticDataManager>.Instance.opalEnhancement.stepDataList[slotData.absorbInfo[0].value];

            requiredGold = data.gold;
            requiredCash = data.cash;
            requiredLapis = data.lapis;
        }

        float prob = 0f;

        // Same stone-level probability lookup as in showEnhanceSocket, using the absorb level in
        // place of enhanceLevel: idx = stoneLevel*2 - (level+1) - stepInfos[0].ingredientLevel,
        // clamped to 0..8.
        int ticketLevel = SingletonMonoBehaviour<InventoryManager>.Instance.GetCharacterTicketLevel( "SOCKET_ENHANCEMENT_STONE" );
        if( SingletonMonoBehaviour<InventoryManager>.Instance.GetCharacterTicketCount( "SOCKET_ENHANCEMENT_STONE" ) == 0 )
        {
            ticketLevel = 0;
        }

        int ingredientLevel = ticketLevel * 2 - ( slotData.absorbInfo[0].value + 1 );
        int idx = ingredientLevel - SingletonMonoBehaviour<StaticData.StaticDataManager>.Instance.opalEnhancementProbInfo.stepInfos[0].ingredientLevel;
        if( idx <= 0 ) idx = 0;
        if( idx >= 8 ) idx = 8;

        prob = SingletonMonoBehaviour<StaticData.StaticDataManager>.Instance.opalEnhancementProbInfo.stepInfos[idx].probability;


        // Costs are assigned above, so the lapis layout and OnSetItemSlot see the current
        // requiredLapis.
        OnSetIsMaxEnhanced( requiredLapis > 0 );

        labelRateCash.SetActive( false );
        buttonCash.SetActive( false );

        labelRateGold.transform.localPosition = new Vector3( 0, -190, 0 );
        buttonGold.transform.localPosition = new Vector3( 0, -250, 0 );

        lockEnhanceAll.SetActive( false );
        checkEnhanceAll.gameObject.SetActive( false );

        // Same event icon and bonus formatting as the socket path. As there, the bonus branch
        // replaces an emptied rateText.
        iconEnhanceUpEvent.SetActive( UISocketManager.Instance.rateValue > 100 );
        if( iconEnhanceUpEvent.activeSelf )
        {
            UILabel[] labels = iconEnhanceUpEvent.GetComponentsInChildren<UILabel>();
            foreach( var label in labels )
            {
                if( label.name == "Label_EnhanceRateUp" )
                {
                    label.text = string.Format( Locale.Locale.Localize( "UI.Event.EnhanceRateUp" ), ( UISocketManager.Instance.rateValue - 100 ).ToString() );
                    break;
                }
            }
        }

        builder.Length = 0;
        builder.Append( "[e7e93c]" );
        if( prob < 0.01 ) builder.Append( "~1" );
        else builder.Append( Mathf.FloorToInt( prob * 100.0f ) );
        builder.Append( "%" );
        builder.Append( "[-]" );

        string rateText;
        if( SingletonMonoBehaviour<InventoryManager>.Instance.GetCharacterTicketCount( "SOCKET_ENHANCEMENT_STONE" ) <= 0 )
        {
            rateText = string.Empty;
        }
        else
        {
            rateText = builder.ToString();
        }

        rateValue = Mathf.FloorToInt( prob * 100.0f );

        if( SingletonMonoBehaviour<UISocketManager>.Instance.rateValue > 100 )
        {
            int dif = Mathf.FloorToInt( ( prob * 100.0f ) * SingletonMonoBehaviour<UISocketManager>.Instance.rateValue / 100.0f - ( prob * 100 ) );

            builder.Length = 0;
            builder.Append( "[e7e93c]" );
            builder.Append( Mathf.FloorToInt( prob * 100.0f ) );
            builder.Append( "[-]" );
            builder.Append( "[35e0ff]" );
            builder.Append( "+" );
            builder.Append( dif );
            builder.Append( "%" );
            builder.Append( "[-]" );

            rateText = builder.ToString();

            rateValue = Mathf.FloorToInt( prob * 100.0f ) + dif;
        }

        builder.Length = 0;
        builder.Append( "[e7e93c]" );
        builder.Append( string.Format( Locale.Locale.Localize( "UI.Socket.Enhance.Rate" ), rateText ) );
        builder.Append( "[-]" );

        RateGold.GetComponentInChildren<UILabel>().text = builder.ToString();

        Label_Gold.text = Locale.Locale.GetFormattedNumber( requiredGold );
        Label_Cash.text = requiredCash < 0 ? "0" : requiredCash.ToString();
        Icon_CashLock.SetActive( requiredCash < 0 );

        // The description text also depends on the tab that chose the cost table.
        if( SingletonMonoBehaviour<UISocketManager>.Instance.currentTab == UISocketManager.TabMenuType.ENHANCE )
        {
            Label_EnhanceDesc.text = Locale.Locale.Localize( "UI.Socket.Enhance.Absorbed.Desc" );
        }
        else
        {
            Label_EnhanceDesc.text = Locale.Locale.Localize( "UI.Socket.Enhance.Desc" );
        }
    }

    /// <summary>
    /// Switches between the normal and wide layouts. In the wide one the max panels move to x =
    /// ±120, the backgrounds grow (e.g. 802 to 1050), and the lapis slot appears.
    /// </summary>
    private void OnSetIsMaxEnhanced( bool _isMax )
    {
        maxLeft.transform.localPosition = _isMax ? new Vector3( -120.0f, 0.0f, 0.0f ) : Vector3.zero;
        maxRight.transform.localPosition = _isMax ? new Vector3( 120.0f, 0.0f, 0.0f ) : Vector3.zero;
        maxLapisInfo.SetActive( _isMax );

        bgBack.width = _isMax ? 1050 : 802;
        bgBackLine.width = _isMax ? 1010 : 785;
        bgBackBox.width = _isMax ? 992 : 768;

        if( _isMax )
        {
            StaticData.ItemData itemData = SingletonMonoBehaviour<StaticData.StaticDataManager>.Instance.itemInfo["LAPIS"];

            Lobby.Inventory.SlotData slotData = new Lobby.Inventory.SlotData();
            slotData.itemData = itemData;
            // The slot shows requiredLapis only when enough LAPIS is owned. Otherwise a stack of 0
            // makes OnSetItemSlot clear the LapisSlot, while Label_Lapis still shows the owned
            // count.
            slotData.StackCount = SingletonMonoBehaviour<InventoryManager>.Instance.GetKeyCount( "LAPIS" ) < requiredLapis ? 0 : requiredLapis;

            OnSetItemSlot( LapisSlot, slotData );
            Label_Lapis.text = Locale.Locale.GetFormattedNumber( SingletonMonoBehaviour<InventoryManager>.Instance.GetKeyCount( "LAPIS" ) );
        }
    }

    /// <summary>
    /// Locking hides the enhance-all panels and unchecks the toggle. Unlocking shows them and
    /// checks it. The direct OnCheckEnhanceAll call then rewrites the cost labels to match the new
    /// mode.
    /// </summary>
    private void OnSetEnhanceLock( bool _isLock )
    {
        lockEnhanceAll.SetActive( _isLock );
        goEnhanceAllLeft.SetActive( !_isLock );
        goEnhanceAllRight.SetActive( !_isLock );

        checkEnhanceAll.value = !_isLock;

        OnCheckEnhanceAll();
    }

    /// <summary>
    /// Puts a chosen inventory item in the material slot. Its unique id is stored for the next
    /// enhance request, and the warning and stone count are hidden.
    /// </summary>
    public void OnSetMaterialData( Lobby.Inventory.SlotData slotData )
    {
        OnSetItemSlot( MaterialSlot, slotData );
        MaterialUniqueId = slotData.UniqueId;
        Label_NotEnoughEnhMaterial.gameObject.SetActive( false );
        Label_EnhancementStoneCount.gameObject.SetActive( false );
    }

    /// <summary>
    /// Switches the material to enhancement stones. The material id returns to -1 and the warning
    /// is hidden.
    /// </summary>
    public void OnSetEnhancementStone()
    {
        OnSetEnhancementStoneSlot();
        MaterialUniqueId = -1;
        Label_NotEnoughEnhMaterial.gameObject.SetActive( false );
    }

    /// <summary>
    /// Shows the no-material state and turns the warning on. It reads the target from TargetSlot's
    /// ItemSlot, so a show method must have filled that slot first.
    /// </summary>
    public void OnSetMaterialData()
    {
        MaterialUniqueId = -1;

        Lobby.Inventory.SlotData targetData = TargetSlot.GetComponentInChildren<ItemSlot>().itemSlotInfo;
        ItemSlot slot = MaterialSlot.GetComponentInChildren<ItemSlot>();

        UILabel[] labels = MaterialSlot.GetComponentsInChildren<UILabel>();
        foreach( var label in labels )
        {
            if( label.name == "Label_ItemName" )
            {
                // Non-opal targets show the target's own name and " +level" as the needed material
                // over an empty slot. Opal targets show the stone state, as in showEnhanceOpal.
                if( targetData.itemData.EquipInfo.Category != StaticData.ItemData.Equip.CategoryType.SOCKET_OPAL )
                {
                    Label_EnhancementStoneCount.gameObject.SetActive( false );

                    string enhanceLevelText = string.Empty;
                    if( targetData.enhanceLevel > 0 )
                    {
                        builder.Length = 0;
                        builder.Append( " +" );
                        builder.Append( targetData.enhanceLevel );
                        enhanceLevelText = builder.ToString();
                    }

                    label.text = (string)targetData.itemData.Name + enhanceLevelText;
                    slot.SetItemNull();
                }
                else
                {
                    Label_EnhancementStoneCount.gameObject.SetActive( true );

                    if( SingletonMonoBehaviour<InventoryManager>.Instance.GetCharacterTicketCount( "SOCKET_ENHANCEMENT_STONE" ) <= 0 )
                    {
                        slot.SetItemNull();
                        label.text = Locale.Locale.Localize( "UI.Socket.Opal.EnhancementStone.None" ).ToString();
                        Label_EnhancementStoneCount.text = string.Empty;
                        Label_EnhancementStoneLevel.gameObject.SetActive( false );
                        Label_EnhancementStoneNone.gameObject.SetActive( true );
                    }
                    else
                    {
                        Label_EnhancementStoneLevel.gameObject.SetActive( true );
                        Label_EnhancementStoneNone.gameObject.SetActive( false );

                        Label_EnhancementStoneCount.text = SingletonMonoBehaviour<InventoryManager>.Instance.GetCharacterTicketCount( "SOCKET_ENHANCEMENT_STONE" ).ToString();
                        Label_EnhancementStoneLevel.text = SingletonMonoBehaviour<InventoryManager>.Instance.GetCharacterTicketLevel( "SOCKET_ENHANCEMENT_STONE" ).ToString();

                        Lobby.Inventory.SlotData socketEnhanceStone = new Lobby.Inventory.SlotData( "SOCKET_ENHANCEMENT_STONE" );
                        socketEnhanceStone.enhanceLevel = SingletonMonoBehaviour<InventoryManager>.Instance.GetCharacterTicketLevel( "SOCKET_ENHANCEMENT_STONE" );
                        socketEnhanceStone.StackCount = SingletonMonoBehaviour<InventoryManager>.Instance.GetCharacterTicketCount( "SOCKET_ENHANCEMENT_STONE" );
                        slot.labelEnhance.text = string.Empty;

                        slot.SetItemSlotInfo( socketEnhanceStone );

                        label.text = string.Format( Locale.Locale.Localize( "UI.Socket.Opal.EnhancementStone" ).ToString(), SingletonMonoBehaviour<InventoryManager>.Instance.GetCharacterTicketLevel( "SOCKET_ENHANCEMENT_STONE" ).ToString() );
                    }
                }
            }
        }

        Label_NotEnoughEnhMaterial.gameObject.SetActive( true );
    }

    private void OnPressedButtonClosed()
    {
        Hide();
    }

    /// <summary>
    /// Fills a slot's name label as name plus " +N" when the level is above 0, e.g. level 3 gives "
    /// +3". Any lapis count label shows requiredLapis. The slot is then set in one of three ways
    /// depending on which slot is passed.
    /// </summary>
    private void OnSetItemSlot( GameObject target, Lobby.Inventory.SlotData slotData )
    {
        ItemSlot slot = target.GetComponentInChildren<ItemSlot>();
        UILabel[] labels = target.GetComponentsInChildren<UILabel>();
        foreach( var label in labels )
        {
            if( label.name == "Label_ItemName" )
            {
                string enhanceLevelText = string.Empty;
                if( slotData.enhanceLevel > 0 )
                {
                    builder.Length = 0;
                    builder.Append( " +" );
                    builder.Append( slotData.enhanceLevel );
                    enhanceLevelText = builder.ToString();
                }
                label.text = (string)slotData.itemData.Name + enhanceLevelText;
                // Every slot except ResultSlot updates targetSockerName, including MaterialSlot
                // and LapisSlot when they carry a Label_ItemName label.
                if( target != ResultSlot )
                {
                    targetSockerName = (string)slotData.itemData.Name + enhanceLevelText;
                }
            }

            if( label.name == "Label_LapisCount" )
            {
                label.text = string.Format( Locale.Locale.Localize( "UI.Socket.Enhance.LapisCount" ), requiredLapis.ToString() );
            }
        }

        // A lapis slot with a stack under 1 is shown empty rather than as an item.
        if( target == LapisSlot && slotData.StackCount < 1 )
        {
            slot.SetItemNull();
        }
        else if( target == ResultSlot )
        {
            slot.SetItemSlotInfo( slotData );
            builder.Length = 0;
            builder.Append( slotData.itemData.IconPath );

            if( slotData.itemData.EquipInfo.Category != StaticData.ItemData.Equip.CategoryType.SOCKET_OPAL )
            {
                builder.Append( "_" );
                builder.Append( slotData.enhanceLevel );
            }
            
            slot.SetSlotSprite( builder.ToString() , null);

            slot.SetEnhance( slotData.enhanceLevel );


            // The slot info is assigned again after the sprite and enhance calls, and the carving
            // marker is hidden for the preview.
            slot.itemSlotInfo = slotData; 
            slot.labelDefault.text = (string)slotData.itemData.Name;

            slot.socketCarving.gameObject.SetActive( false );
        }
        else
        {
            slot.SetItemSlotInfo( slotData );
            slot.SetEquip( false );
            slot.SetIsEquip( false );
        }
    }

    /// <summary>
    /// Clears the material slot's icon sprite and equip markers without giving it new slot data.
    /// </summary>
    private void OnSetEnhancementStoneSlot()
    {
        GameObject target =  MaterialSlot;
        ItemSlot slot = target.GetComponentInChildren<ItemSlot>();
        UILabel[] labels = target.GetComponentsInChildren<UILabel>();
        slot.iconPath.spriteName = string.Empty;

        slot.SetEquip( false );
        slot.SetIsEquip( false );
    }


    /// <summary>
    /// Returns true, after reporting NotEnoughEnhMaterial to the manager, when owned LAPIS is below
    /// requiredLapis. Both enhance buttons check this before any currency check.
    /// </summary>
    private bool OnErrorNotEnoughLapis()
    {
        if( SingletonMonoBehaviour<InventoryManager>.Instance.GetKeyCount( "LAPIS" ) < requiredLapis )
        {
            UISocketManager.Instance.UI_EnhanceError( UISocketManager.ErrorType.NotEnoughEnhMaterial );
            return true;
        }

        return false;
    }

    /// <summary>
    /// Runs checks in order: lapis, then currency, then request. The count is enhanceAllCount when
    /// the left enhance-all panel is active and 1 otherwise. For example, requiredCash 30 with
    /// count 5 needs and confirms 150.
    /// </summary>
    public void OnClickEvent( GameObject _go )
    {
        switch( (ButtonType)System.Enum.Parse( typeof( ButtonType ), _go.name ) )
        {
            case ButtonType.Button_EnhanceCash:

                if( OnErrorNotEnoughLapis() )
                {
                    UISocketManager.Instance.popupType = UISocketManager.PopupType.NotEnoughRequestLapis;
                    UISocketManager.Instance.UI_OnShowPopup( Popup.PopupSetType.OneButton, Locale.Locale.Localize( "UI.Pet.Management.Enhance.NotEnoughLapis" ) );
                }
                else if( SingletonMonoBehaviour<AccountManager>.Instance.Cash < requiredCash * ( goEnhanceAllLeft.activeSelf ? enhanceAllCount : 1 ) )
                {
                    UISocketManager.Instance.popupType = UISocketManager.PopupType.NotEnoughRequestCash;
                    UISocketManager.Instance.UI_OnShowPopup( Popup.PopupSetType.TwoButton, "UI.SelectStage.NotEnoughRequestCash" );
                }
                else
                {
                    // Cash enhancement always asks for confirmation. The request callback re-reads
                    // the panel state when Yes is pressed, not when the button was clicked.
                    int totalPrice = requiredCash * ( goEnhanceAllLeft.activeSelf ? enhanceAllCount : 1 );

                    Popup.ShowPopup( Popup.PopupSetType.TwoButton, "Root Panel",
                                    500, 300,
                                    string.Format( Locale.Locale.Localize( "UI.Socket.Enhance.ConfirmKaratEnhance" ), totalPrice.ToString() ), 20,
                                    string.Empty,
                                    Locale.Locale.Localize( "UI.Common.Yes" ), Locale.Locale.Localize( "UI.Common.No" ),
                                    ( ) =>
                                    {
                                        UISocketManager.Instance.UI_RequestEnhanceCash( TargetUniqueId, MaterialUniqueId, goEnhanceAllLeft.activeSelf ? enhanceAllCount : 1 );
                                    }, null );
                }
                break;

            case ButtonType.Button_EnhanceGold:

                if( OnErrorNotEnoughLapis() )
                {
                    UISocketManager.Instance.popupType = UISocketManager.PopupType.NotEnoughRequestLapis;
                    UISocketManager.Instance.UI_OnShowPopup( Popup.PopupSetType.OneButton, Locale.Locale.Localize( "UI.Pet.Management.Enhance.NotEnoughLapis" ) );
                }
                else if( SingletonMonoBehaviour<PlayerManager>.Instance.gold < requiredGold * ( goEnhanceAllLeft.activeSelf ? enhanceAllCount : 1 ) )
                {
                    UISocketManager.Instance.popupType = UISocketManager.PopupType.NotEnoughRequestGold;
                    UISocketManager.Instance.UI_OnShowPopup( Popup.PopupSetType.TwoButton, "UI.SelectStage.NotEnoughRequestGold" );
                }
                else if( goEnhanceAllLeft.activeSelf )
                {
                    int totalPrice = requiredGold * ( goEnhanceAllLeft.activeSelf ? enhanceAllCount : 1 );

                    Popup.ShowPopup( Popup.PopupSetType.TwoButton, "Root Panel",
                                    500, 300,
                                    string.Format( Locale.Locale.Localize( "UI.Socket.Enhance.ConfirmGoldEnhance" ), totalPrice.ToString() ), 20,
                                    string.Empty,
                                    Locale.Locale.Localize( "UI.Common.Yes" ), Locale.Locale.Localize( "UI.Common.No" ),
                                    ( ) =>
                                    {
                                        UISocketManager.Instance.UI_RequestEnhaceGold( TargetUniqueId, MaterialUniqueId, goEnhanceAllLeft.activeSelf ? enhanceAllCount : 1 );
                                    }, null );
                }
                else
                {
                    UISocketManager.Instance.UI_RequestEnhaceGold( TargetUniqueId, MaterialUniqueId, goEnhanceAllLeft.activeSelf ? enhanceAllCount : 1 );
                }
                break;
            // The lock overlay only explains that enhance-all is not allowed. It sends no request.
            case ButtonType.Lock_EnhanceAll:

                Popup.ShowPopup( Popup.PopupSetType.OneButton, "Root Panel",
                500, 300,
                "UI.Socket.Enhance.EnhanceAllNotAllowed", 20 );

                break;
        }
    }

    /// <summary>
    /// Shows and hides the lapis info panel. Nothing else in this class changes its state.
    /// </summary>
    public void OnShowLapisInfo()
    {
        lapisInfo.SetActive( true );
    }

    public void OnCloseLapisInfo()
    {
        lapisInfo.SetActive( false );
    }


}
