/*
 * Describes one animation attached to a control (its trigger event, layer, step, type, style,
 * timing and path). Also supplies an equality comparer that treats two animation records as the
 * same when they share a control ID.
 */
using System.Collections.Generic;


using System.Xml.Serialization;

namespace CustomControls.Core
{
   public class AnimationModel
    {
       /// <summary>
       /// 动画触发事件
       /// </summary>
       public AnimationEvent Animation_Event { get; set; }
       /// <summary>
       /// 组件ID
       /// </summary>
       public int Control_ID { get; set; }
       /// <summary>
       /// 动画ID
       /// </summary>
       public int Animation_ID { get; set; }
       /// <summary>
       /// 动画层数
       /// </summary>
       public int Layer_Num { get; set; }
       /// <summary>
       /// 动画步数
       /// </summary>
       public int Step_Num { get; set; }
       /// <summary>
       /// 关联触发动画ID
       /// </summary>
       public int Related_Animation_ID { get; set; }
       /// <summary>
       /// 动画类型
       /// </summary> 
       public AnimationActionType Animation_Action_Type { get; set; }
       /// <summary>
       /// 动画样式
       /// </summary>
       public AnimationStyle Animation_Style { get; set; }
       /// <summary>
       /// 动画运行时间
       /// </summary>
       public float Animation_Run_Time { get; set; }
       /// <summary>
       /// 动画延时时间
       /// </summary>
       public float Animation_Delay_Time { get; set; }
       /// <summary>
       /// 动画路径
       /// </summary>
       public AnimationPath Animation_Path { get; set; }
    }

    

    /// <summary>
    /// Identity is by Control_ID alone, so Distinct or a HashSet using this comparer keeps one
    /// model per control even when animation IDs, steps or timings differ.
    /// </summary>
    public class AnimationModelComparer : IEqualityComparer<AnimationModel>
    {
        public bool Equals(AnimationModel x, AnimationModel y)
        {
            // The same reference, including two nulls, is equal; a single null is unequal.
            if (object.ReferenceEquals(x, y)) return true;
            if (object.ReferenceEquals(x, null) || object.ReferenceEquals(y, null))
                return false;
            return x.Control_ID == y.Control_ID;
        }
        public int GetHashCode(AnimationModel model)
        {
            if (object.ReferenceEquals(model, null)) return 0;
            // Hashing only Control_ID keeps hash codes consistent with Equals; a null model hashes
            // to 0.
            return model.Control_ID == null ? 0 : model.Control_ID.GetHashCode();
        }
    } 
}
