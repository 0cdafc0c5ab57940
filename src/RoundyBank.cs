/*
 * Holds the saved state of one board piece as public fields marked for data-contract
 * serialization, so a set of pieces can be stored and restored with their grid positions, timers,
 * animation values and flags. The class has no behaviour of its own: callers read and write the
 * fields directly. Only the defaults set here (-1 for indices and counters, 40 for blinkFrequney,
 * 1 for rotateScale) tell a fresh piece apart from one in use.
 */
#region

using System.Runtime.Serialization;

using Microsoft.Xna.Framework;

#endregion

namespace MelraRel.PopStar 
{
    /// <summary>
    /// Every field and the one property carry DataMember, so all of this state round-trips; a new
    /// member added without the attribute would come back at its default after deserialization.
    /// </summary>
    [DataContract]
    public class RoundyBank
    {
        #region Properties

        #region Public Properties
        [DataMember]
        public int jewels_row;
        [DataMember]
        public int jewels_col;
        [DataMember]
        public bool isOnShow;   //————是否显示（如果被遮挡 就不显示）
        [DataMember]
        public int OriRow;
        [DataMember]
        public int OriCol;
        //Bank Row and Col
        [DataMember]
        public int Row;
        [DataMember]
        public int Col;
        [DataMember]
        public int endRow;
        [DataMember]
        public int endRowStep;
        [DataMember]
        public int endCol;
        [DataMember]
        public string jewName;
        [DataMember]
        public string TextureName;
        [DataMember]
        public Vector2 Position;
        [DataMember]
        public RoundyState state;

        [DataMember]
        public bool isDispearing;
        [DataMember]
        public float keepTime;
        [DataMember]
        public float keepTimeNow;
        [DataMember]
        public float keepTimeToBomb;
        /// <summary>
        /// The -1 start value applies only to instances built with new, because
        /// DataContractSerializer does not run field initializers on restore.
        /// </summary>
        [DataMember]
        public int disAppearIndex = -1;

        [DataMember]
        public bool isBeginFalling;
        [DataMember]
        public bool isFallingHandled;
        [DataMember]
        public bool isReadyToBeClear;
        [DataMember]
        public bool notDrawJewel;
        //used to store falling space
        [DataMember]
        public int fallingSpace { get; set; }
        [DataMember]
        public float fallDistance;
        //used to move to left for handling clearing
        [DataMember]
        public float moveToLeftDistance;
        [DataMember]
        public int moveSteps = -1;
        [DataMember]
        public float t;
        [DataMember]
        public float  startSpeed;
        [DataMember]
        public bool effected;
        [DataMember]
        public int blinkFrequney = 40;
        [DataMember]
        public int shakedY;
        [DataMember]
        public float initPositionY;
        [DataMember]
        public float targetPositionY;


        //for select
        [DataMember]
        public bool isSelected;
        [DataMember]
        public int frameSelected;

        //score
        [DataMember]
        public int score;

        //for rotate animation -> Bomb jewel
        [DataMember]
        public float rotateAngleSelf;
        [DataMember]
        public float R;
        [DataMember]
        public float RP;
        [DataMember]
        public float rotateAngle;
        [DataMember]
        public float rotateScale = 1f;
        //for scale animation
        [DataMember]
        public float scaleCountDown;
        //for clear
        [DataMember]
        public int clearWaitTime;
        [DataMember]
        public bool isHandledClear;
        [DataMember]
        public bool isBomb; 
        #endregion

        #endregion

        #region Constructor
        /// <summary>
        /// Only objects built with new get -1 for both indices from this constructor;
        /// DataContractSerializer skips constructors, so restored objects take their indices from
        /// the stored data.
        /// </summary>
        public RoundyBank() 
        {
            jewels_row = -1;
            jewels_col = -1;

        }
        #endregion
    }
}
