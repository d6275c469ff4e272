/*
 * Turns incoming input commands into queued action and skill changes for a character, gated by the
 * timing windows in the current action's command data. HandleCommand and PriorityCommand look up
 * the current action's linked actions and skills. When the current command time falls inside an
 * entry's window, they fill the single pending nextCommand slot. Update then runs ExecuteCommand,
 * which starts the action through ActionController, sends START_SKILL and clears the slot once its
 * change time has passed. GetCurrentAction reloads the command data whenever ActionController's
 * current action id changes and discards any pending command, so it runs both before and after
 * ExecuteCommand each frame.
 */
using UnityEngine;
using StaticData;
using System.Linq;

[RequireComponent(typeof(PlayerController),typeof(ActionController))]
public class ActionCommandController : MonoBehaviour {

	/// <summary>
	/// A pending Run or Stand next action may be replaced by a later command; any other pending
	/// action or skill blocks new ones in HandleCommand.
	/// </summary>
	public const string RunCommand = "Run";
	public const string StandCommand = "Stand";

	/// <summary>
	/// Category keys in a linked skill list: an entry with one of these as its command matches any
	/// skill of that type in FindSkill.
	/// </summary>
	private const string activeSkill = "ACTIVE";
	private const string specialSkill = "SPECIAL";
	private const string eventSkill = "EVENT";

	private ActionController actionController;
	private string className;
	/// <summary>
	/// Command data for the action now running, plus the direction it was started with;
	/// HandleCommand compares both to ignore a repeat of the same command.
	/// </summary>
	private ActionCommandInfo currentCommand;
	/// <summary>
	/// Single pending slot: nextAction and nextSkill both null means nothing is queued, and a
	/// negative changeActionTime means it runs on the next ExecuteCommand.
	/// </summary>
	private NextCommandInfo nextCommand;
	private SkillData skillData;
	private AnimationController animationController;
	private PlayerController playerController;

	/// <summary>
	/// Flattened direction (y set to 0) of the last command that got past HandleCommand's early
	/// checks.
	/// </summary>
	public Vector3 lastDirection = Vector3.zero;

	private struct ActionCommandInfo {
		public ActionCommand command;
		public Vector3 direction;
		public ActionCommandInfo(ActionCommand actionCommand , Vector2 direction){
			command = actionCommand;
			this.direction = direction;
		}
	}

	private struct NextCommandInfo {
		public string nextSkill;
		public string nextAction;
		public float changeActionTime;
		public Vector3 direction;
		public bool putOnGround;
		/// <summary>
		/// Input command, kept when a linked action maps it to another action id, so ExecuteCommand
		/// can still recognise a normal attack.
		/// </summary>
		public string rawCommand;
		public NextCommandInfo(string nextSkill , string nextAction ,float changeActionTime, Vector3 direction , bool putOnGround ){
			this.nextSkill = nextSkill;
			this.nextAction = nextAction;
			this.changeActionTime = changeActionTime;
			this.direction = direction;
			this.putOnGround = putOnGround;
			this.rawCommand = string.Empty;
		}
		public void reset(){
			nextSkill = null;
			nextAction = null;
			changeActionTime = -1;
			direction = Vector3.zero;
			putOnGround = false;
			rawCommand = string.Empty;
		}

	}

	void Awake(){
		animationController = GetComponent<AnimationController> ();
		actionController    = gameObject.GetComponent<ActionController>();
	}
	
	// Use this for initialization
	void Start () {
		GetCurrentAction ();
	}

	private void Init(){
		playerController = GetComponent<PlayerController> ();
		// The skill table is keyed by the name of the player's class type.
		skillData = SingletonMonoBehaviour<StaticDataManager>.Instance.skill [playerController.ClassInfo.ClassTypeName.ToString()];
		currentCommand = new ActionCommandInfo (null , Vector2.zero);
		nextCommand    = new NextCommandInfo (null , null , -1,Vector3.zero,false);
	}
	
	// Update is called once per frame
	void Update () {
		// Runs again after ExecuteCommand so that an action started this frame loads its own
		// command data before the next input arrives.
		GetCurrentAction ();
		ExecuteCommand();
		GetCurrentAction ();
	}

	private void GetCurrentAction(){
		// Reloads only when the action id changed; the pending command is cleared because its
		// timing window belonged to the previous action.
		if (currentCommand.command == null || !currentCommand.command.actionCommandId.Equals(actionController.CurrentActionId) ) {
			currentCommand.command = SingletonMonoBehaviour<StaticDataManager>.Instance.actionCommand [actionController.ActionListId] [actionController.CurrentActionId];
				nextCommand.reset();
		}
	}

	public void HandleCommand(MessageData data){
		// MUST be checked all conditions, because there are no restrictive conditions when called from the outside
		HandleCommand(data.Get("command") as string, (Vector3)data.Get("direction"));
	}
	public void HandleCommand(string command , Vector3 direction){
		// when these condition are true, should NOT handle command
		if (!this.enabled) {
			return;
		}
		// if spacialized, handle to treat stun
		if (!actionController) {
		}
		else if(actionController.isStun && !allowCommandWhileStun){
			return;
		}
		// when the commnad is justCommand(=skip from linkedList)
		if (playerController) {
			// Just-commands skip the linked-list lookup and window checks. They replace whatever
			// is pending with a skill that fires on the next ExecuteCommand and puts the model
			// back on the ground.
			if(!playerController.isDead && SingletonMonoBehaviour<StaticDataManager>.Instance.generalInfo.justCommandList.commandSet.Contains(command)){
				nextCommand.reset();
				nextCommand.changeActionTime = -1;
				nextCommand.direction = direction;
				nextCommand.nextSkill = command;
				nextCommand.putOnGround = true;
				return;
			}
			// Victory is queued the same way, but as an action rather than a skill.
			if(command=="Victory" && !playerController.isDead){
				nextCommand.reset();
				nextCommand.changeActionTime = -1;
				nextCommand.direction = direction;
				nextCommand.nextAction = command;
				nextCommand.putOnGround = true;
				return;
			}
		}

		// when character is tring to move, should be continued even if it has already moved
		if(nextCommand.nextAction!=RunCommand && nextCommand.nextAction!=StandCommand){
			// when next Command had been prepared, should not accept next command except skip
			if(nextCommand.nextSkill!=null || nextCommand.nextAction!=null){
				return;
			}
		}
		if (string.IsNullOrEmpty(command)) {
			return;
		}

		// Vertical input is dropped before the comparison below, so directions that differ only in
		// y count as the same.
		direction = new Vector3 (direction.x,0, direction.z);
		lastDirection = direction;
		// With no command data loaded nothing can be matched; a repeat of the running command in
		// the same direction is ignored so the action is not restarted.
		if (currentCommand.command == null ||
		    (currentCommand.command.actionCommandId == command && currentCommand.direction == direction)) {
			return;
		}
		SetNextCommand (command , direction);

	}

	private void SetNextCommand(string command , Vector3 direction){
		// Linked actions win over skills: a skill is tried only when no linked action matched or
		// its window is closed.
		if (!this.MoveCommand (command, direction)) {
			this.SkillCommand (command, direction);
		}
	}

	/// <summary>
	/// Unlike HandleCommand, this skips the enabled, stun and pending checks and can overwrite a
	/// queued command; any failure lights the ex button effect.
	/// </summary>
	public void PriorityCommand(MessageData data){
		string command = data.Get("command") as string;
		Vector3 direction =(Vector3)data.Get("direction");
		if(string.IsNullOrEmpty(command)) return;
		
		LinkedSkill linkedSkill = FindSkill (command);

		// when failed to find, ex shows invalidType
		if (linkedSkill == null) {
			SingletonMonoBehaviour<UIStageManager>.Instance.SetExButtonEffect (true);
		} else {
			bool result = HandleLinkedSkill(linkedSkill , command , direction);
			if(!result){
				SingletonMonoBehaviour<UIStageManager>.Instance.SetExButtonEffect (true);
			}
		}

	} 

	private bool MoveCommand(string command,Vector3 direction){
		bool executable = false;
		LinkedAction nextAction = FindAction (command);

		if (nextAction == null) {
			return false; 
		}
		// when current time is in linked time
		if (nextAction.startTime < 0 || nextAction.startTime <= CurrentCommandTime()) {
			if (nextAction.endTime < 0 || nextAction.endTime >= CurrentCommandTime()) {
				// if next Action is specified use it, use its "COMMAND" as key otherwise
				
				if(nextAction.nextActionId!=null){
					nextCommand.nextAction = nextAction.nextActionId;
					nextCommand.rawCommand = command;
				}else{
					nextCommand.nextAction = command;
				}
				nextCommand.changeActionTime = nextAction.changeTime;
				nextCommand.direction        = direction;

				executable = true;
			}
		}
		return executable;
	}

	private LinkedAction FindAction(string command){
		LinkedAction result = null;
		// The first entry whose command equals the input wins.
		foreach (LinkedAction linkedAction in currentCommand.command.linkedActionList) {
			if (linkedAction.command == command){
				result = linkedAction;
				break;
			}
		}
		return result;
	}

	// return: success or not
	private bool SkillCommand(string command , Vector3 direction){
		// A queued skill is never replaced here, and the skill must exist in this class's skill
		// table, since FindSkill indexes that table.
		if (nextCommand.nextSkill != null) {
			return false;
		}
		if (!skillData.IsContain (command)) {		
			return false;
		}

		LinkedSkill nextSkill = FindSkill (command);
		if(nextSkill==null){
			return false;
		}else{
			// Returns true once an entry is found, whether or not its time window accepted it.
			HandleLinkedSkill(nextSkill , command , direction);
			return true;
		}
	}
		

	private LinkedSkill FindSkill(string command){
		LinkedSkill result = null;
		// the flag expresses whether this command is premised on existed nextSkill's type
		StaticData.Skill skill = skillData[command];
		bool typeIsActiveSkill = skill.skillType == SkillBase.SkillType.ACTIVE;
		bool typeIsSpecialSkill = skill.skillType == SkillBase.SkillType.SPECIAL;
		bool typeIsEvnetSkill 	=skill.skillType == SkillBase.SkillType.EVENT;
		
		// search premised command
		foreach (LinkedSkill linkedSkill in currentCommand.command.linkedSkillList) {
			// An exact command match ends the scan at once. A category entry matching the skill's
			// type ends the scan if its exception list does not name the command. If the list
			// names the command, the result is cleared and scanning goes on. With no exception
			// list the entry is only remembered, so a later exact or category match replaces it.
			if (linkedSkill.command == command) {
				result = linkedSkill;
				break;
			}
			else if(linkedSkill.command == specialSkill && typeIsSpecialSkill
			        ||	linkedSkill.command == activeSkill && typeIsActiveSkill
			        || linkedSkill.command == eventSkill && typeIsEvnetSkill
			        ){
				result = linkedSkill;
				if(linkedSkill.exceptionIdList!=null){
					foreach(string exceptionId in linkedSkill.exceptionIdList){
						if(exceptionId == command){
							result = null;
							break;
						}
					}
					if(result!=null){
						break;
					}
					else{
						// with excepiton ctrl 
						continue;
					}	
				}
			}
		}
		return result;
	}

	// handle The Given linkedSkill
	private bool HandleLinkedSkill(LinkedSkill linkedSkill , string command , Vector3 direction ){
		if (linkedSkill.startTime < 0 || linkedSkill.startTime <= CurrentCommandTime()) {
			if (linkedSkill.endTime < 0 || linkedSkill.endTime >= CurrentCommandTime()) {

				// startActionId may be null, in which case only the skill is queued; skillId, when
				// set, replaces the input as the skill to start.
				nextCommand.nextAction = linkedSkill.startActionId;
				if(linkedSkill.skillId!=null){
					nextCommand.nextSkill = linkedSkill.skillId;
				}else{
					nextCommand.nextSkill = command;
				}
				nextCommand.changeActionTime = linkedSkill.changeTime;
				nextCommand.direction        = direction;
				return true;
			}
		}
		// otherwise
		return false;

	}


	private void ExecuteCommand(){
		if (nextCommand.nextAction == null && nextCommand.nextSkill == null) {
			return;
		}
		// Waits until the command time passes changeActionTime. Example: with a change time of
		// 0.4, a command queued at 0.3 stays pending until the first frame where the time exceeds
		// 0.4; a negative change time fires at once.
		if (nextCommand.changeActionTime < 0 || CurrentCommandTime () > nextCommand.changeActionTime) {
			if( nextCommand.nextAction != null){
				// For the player's character, a normal attack mapped to another action also
				// reports the default attack to BattleManager.
				if(nextCommand.rawCommand==Constants.NORMAL_ATTACK && playerController.IsPlayer()){
					SingletonMonoBehaviour<BattleManager>.Instance.UseSkill(playerController.skillController.defaultAttackID);
				}

				actionController.StartAction( nextCommand.nextAction , nextCommand.direction);
				// Stored so HandleCommand can recognise a repeat of this direction.
				currentCommand.direction = nextCommand.direction;

			}

			if( nextCommand.nextSkill != null){
				gameObject.QuietSendMessage(MessageConstants.START_SKILL , MessageData.Data("skill" , nextCommand.nextSkill , "direction" , nextCommand.direction));
			}

			if(nextCommand.putOnGround){
				animationController.PutOnGround(); 
			}

			// Cleared after each run, so a queued command executes once.
			nextCommand.reset();
		}
	}

	// MEMO: currently actionTime is usually larger than animtime when tapped window is current.
	//       it may be because animation is shorter than action. so change according its long animation
	private float CurrentCommandTime(){
		// original time
		float actionTime  = actionController ? actionController.CurrentActionTime: 0;
		// Animation time is 0 when no clip is playing, which leaves the action time in use.
		float currentTime = animationController ? animationController.GetCurrentAnimationTime() : 0;

		// CAUTION: these value can be set independently
		if (currentTime > 0) {
			// If the action time is over three times the animation time, the animation time is
			// used instead. Example: action 1.0 and animation 0.3 give 0.3; action 0.8 and
			// animation 0.3 give 0.8.
			if(actionTime > currentTime * 3){
				actionTime = currentTime;
			}
		}
		return actionTime;
	}

	// public functions
	public string GetCurrentActionCommandId(){
		// Empty string when no command data has been loaded yet.
		if(currentCommand.command == null){
			return string.Empty;
		}
		return currentCommand.command.actionCommandId;
	}	

	private bool allowCommandWhileStun { 
		// False only on tower trial stages, where stun blocks commands.
		get { return !(SingletonMonoBehaviour<StageManager>.Instance.CurrentStageType == StageData.StageType.TOWER_TRIAL);}
	}
}
