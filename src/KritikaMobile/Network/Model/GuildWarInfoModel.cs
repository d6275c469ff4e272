using System;
using System.Collections.Generic;

namespace KritikaMobile.Network.Model
{
    /// <summary>
    /// 길드전 정보
    /// </summary>
    [Serializable]
    public class GuildWarInfoModel
    {
        /// <summary>
        /// warStatus 값: 0 대전 중, 1 대전이 끝나고 정산 중, 2 시즌 종료.
        /// </summary>
        public enum WarStatusType
        {
            PROCESSED = 0,
            FINISHED = 1,
            ENDED = 2,
        }

        /// <summary>
        /// Default date keeps the yyyymmdd format parseable before any battle has taken place.
        /// </summary>
        public string prevBattleDate = "19700101";   //이전 대전일(yyyymmdd형식)
        public int ourScore;                        //지금까지 전투 점수
        public int theirScore;                      //상대 전투 점수
        public bool defender;                       //방어자 여부
        public bool attacker;                       //공격자 여부
        /// <summary>
        /// Remaining times are longs; units are set by the server.
        /// </summary>
        public long remainTime;                     //진행중인 대전 잔여 시간
        public long seasonRemainTime;               //길드전 시즌 잔여 시간
        public long calculatingRemainTime;          //정산 잔여 시간
        public int seasonNo;                        //길드전 시즌 넘버
        public int ranking;                         //길드 랭킹
        public int totalRankingCount;               //길드전 참가 길드 수
        public int rewardItemIndex;                 //보상 지급 확인값
        /// <summary>
        /// Records for the two teams in the current war.
        /// </summary>
        public List<GuildWarTeamInfoModel> teamInfos;   //두팀의 전적
        public List<GuildWarContributionModel> contributions;   //길드원 공헌도 정보
        public int prevBattleResult;                    //이전 전투 결과
        public int prevBattleSubResult;                 //이전 전투 서브 결과
        public int prevOurScore;                        //이전 전투 점수
        public int prevTheirScore;                      //이전 전투 점수 (상대길드)
        public string prevOpponentGuildName;            //이전 전투에서 싸운 길드명
        public int prevOpponentGuildLevel;              //이전 전투에서 싸운 길드레벨
        /// <summary>
        /// 0 means success; any other value is an error code from the server.
        /// </summary>
        public int errorCode;                       //0-성공
        public int warStatus;                       //길드전 상태

        public string warId;                        //warId
        /// <summary>
        /// Throne state code for the guild war.
        /// </summary>
        public int pushFlag;                //길드전 왕좌 상태
        /// <summary>
        /// Throne defeat points are a float and may be fractional.
        /// </summary>
        public float seasonDefeatCount;     //길드전 왕좌 패배점
    }
}
