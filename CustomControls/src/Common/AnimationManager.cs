/*
 * Groups animation models into ordered steps and stores them as AllCollections, a list of groups
 * where each group is a list of step collections. CreateAllCollections builds one group from
 * page-load roots and one from click roots, following WITH_LAST_ANIMATION links within a step and
 * AFTER_LAST_ANIMATION links to the next step. CreateAllCollectionsByIDList instead orders models
 * by a space-separated ID string and builds one group per layer, with layer 0 holding the loaded
 * animations and each CLICK starting a new layer. Both builders finish with RegulateCollection,
 * and the counting methods read the groups they produce.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls;
using CustomControls.Core;
using System.Windows.Media.Animation;
using System.Windows;

namespace CustomControls.Common
{
    /// <summary>
    /// 动画管理类
    /// </summary>
    public class AnimationManager
    {
        /// <summary>
        /// Source list of every model. The builders, the WITH/AFTER link searches and
        /// SetAllAnimationModelsLayerNum all look models up here by Animation_ID.
        /// </summary>
        private List<AnimationModel> allAnimationModels = new List<AnimationModel>();
        /// <summary>
        /// Storyboards that ResetAnimationCollection stops and then discards.
        /// </summary>
        private List<Storyboard> allStoryboards = new List<Storyboard>();
        private List<AnimationIDtoControl> allIDtoControl = new List<AnimationIDtoControl>();
        //以step作为标志的所有动画集合，即用list结构保留每一步做了哪些动画。
        private List<List<AnimationCollection>> allCollections = new List<List<AnimationCollection>>();

        public List<Storyboard> AllStoryboards
        {
            get
            {
                return allStoryboards;
            }

            set
            {
                allStoryboards = value;
            }
        }

        public List<AnimationIDtoControl> AllIDtoControl
        {
            get
            {
                return allIDtoControl;
            }

            set
            {
                allIDtoControl = value;
            }
        }

        public List<AnimationModel> AllAnimationModels
        {
            get
            {
                return allAnimationModels;
            }

            set
            {
                allAnimationModels = value;
            }
        }

        /// <summary>
        /// The builders replace this list through the setter, so earlier references to the old
        /// outer list no longer see new groups.
        /// </summary>
        public List<List<AnimationCollection>> AllCollections
        {
            get
            {
                return allCollections;
            }

            set
            {
                allCollections = value;
            }
        }

        /// <summary>
        /// 计算在总集合AllCollection中动画个数
        /// </summary>
        /// <param name="controlID"></param>
        /// <returns></returns>
        public int CalcAnimationNumFromAllCollection(int controlID)
        {
            int count = 0;
            // Counts matches across every group and step, so a control that appears in several
            // steps is counted once per appearance.
            foreach (var group in AllCollections)
            {
                foreach (var collection in group)
                {
                    foreach (var model in collection.Collections)
                    {
                        if (model.Control_ID==controlID)
                        {
                            count++;
                        }
                    }
                }
            }
            return count;
        }
        /// <summary>
        /// 计算在加载动画集合AllCollection中动画个数
        /// </summary>
        /// <param name="controlID"></param>
        /// <returns></returns>
        public int CalcAnimationNumFromLoadCollection(int controlID)
        {
            int count = 0;
            // Group 0 is the load group in both build methods. Calling this when AllCollections is
            // empty throws, because index 0 does not exist.
            foreach (var collection in AllCollections[0])
            {
                foreach (var model in collection.Collections)
                {
                    if (model.Control_ID == controlID)
                    {
                        count++;
                    }
                }
            }
            return count;
        }
        /// <summary>
        /// 计算在点击动画集合AllCollection中动画个数
        /// </summary>
        /// <param name="controlID"></param>
        /// <returns></returns>
        public int CalcAnimationNumFromClickCollection(int controlID)
        {
            int count = 0;
            // Starts at group 1. CreateAllCollections puts every click chain into this one group,
            // while CreateAllCollectionsByIDList makes one group per click layer, so both layouts
            // are covered.
            for (int i = 1; i < AllCollections.Count(); i++)
            {
               foreach (var collection in AllCollections[i])
                {
                    foreach (var model in collection.Collections)
                    {
                        if (model.Control_ID == controlID)
                        {
                            count++;
                        }
                    }
                }
            }
            return count;
        }


        /// <summary>
        /// 在beginNodes的集合上循环添加，生成以wihtList为集合的一圈中的所有对象
        /// </summary>
        /// <param name="beginNodes"></param>
        /// <returns></returns>
        public List<AnimationModel> CycleGenWITHList(List<AnimationModel> beginNodes)
        {
            List<AnimationModel> withList = new List<AnimationModel>();
            // The result starts with the given nodes and then adds each further level of WITH
            // followers after them, keeping the nodes in the order they were found.
            List<AnimationModel> allList = new List<AnimationModel>(beginNodes);
            foreach (var ele in beginNodes)
            {
                List<AnimationModel> dynamicList = AllAnimationModels.FindAll(e => e.Animation_Event == AnimationEvent.WITH_LAST_ANIMATION &&
                        e.Related_Animation_ID == ele.Animation_ID);
                withList.AddRange(dynamicList);
            }

            // Recursion stops at the first level that has no WITH followers. Example: if model 2
            // is WITH model 1 and model 3 is WITH model 2, then [1] gives [1, 2, 3].
            if (withList.Count != 0)
            {
                allList.AddRange(CycleGenWITHList(withList));
            }

            return allList;
        }
        /// <summary>
        /// 在firstStep的集合上循环添加，生成以beginList为集合的一圈中的所有对象
        /// </summary>
        /// <param name="firstStep"></param>
        /// <returns></returns>
        public List<AnimationModel> CycleGenAFTERList(List<AnimationModel> firstStep)
        {
            // The models in firstStep are not part of the result. It holds only the AFTER
            // followers of any of them.
            List<AnimationModel> beginList = new List<AnimationModel>();
            foreach (var ele in firstStep)
            {
                List<AnimationModel> dynamicList = AllAnimationModels.FindAll(e => e.Animation_Event == AnimationEvent.AFTER_LAST_ANIMATION &&
                       e.Related_Animation_ID == ele.Animation_ID);
                beginList.AddRange(dynamicList);
            }

            //动画时序为 AFTER-WITH 时
            if (beginList.Count != 0)
            {
                // Adds the WITH followers of those AFTER models, so the returned list is the whole
                // next step.
                beginList = CycleGenWITHList(beginList);
            }
            return beginList;
        }


        /// <summary>
        /// 创建一种动画类型（点击、加载）中的所有动画collections
        /// </summary>
        /// <param name="beginNodes"></param>
        /// <returns></returns>
        public List<AnimationCollection> CreateCollections(List<AnimationModel> beginNodes,int step)
        {

            // An empty start list ends the recursion in CreateCollections, so the last step is
            // always the one with no AFTER followers.
            if (beginNodes.Count == 0)
            {
                return new List<AnimationCollection>();
            }

            List<AnimationModel> withCollection = CycleGenWITHList(beginNodes);
            //用以保存每一步的动画集合
            AnimationCollection collection = new AnimationCollection();
            collection.Step = step;
            collection.Collections = withCollection;

            //总的动画集合
            List<AnimationCollection> collections = new List<AnimationCollection>();
            collections.Add(collection);


            List<AnimationModel> afterCollection = CycleGenAFTERList(withCollection);
            // Example: load model A (id 1), B WITH 1, C AFTER 2, D WITH 3. Step 1 is [A, B], step
            // 2 is [C, D], and the step-3 call gets an empty list and returns nothing.
            collections.AddRange(CreateCollections(afterCollection, step + 1));

            return collections;
        }

        /// <summary>
        /// 重置动画有关的集合
        /// </summary>
        public void ResetAnimationCollection()
        {
            AllAnimationModels.Clear();

            foreach (var item in AllStoryboards)
            {
                // Each storyboard needs at least one child. Its first child's target, cast to
                // CommonBaseView, is passed to Stop.
                CommonBaseView animationControl = Storyboard.GetTarget(item.Children[0]) as CommonBaseView;
                item.Stop(animationControl);
            }
            AllStoryboards.Clear();
            AllIDtoControl.Clear();
            foreach (var item in AllCollections)
            {
                // Only the inner lists are emptied. The outer list keeps its group count, so
                // AllCollections[0] still exists, now empty, after a reset.
                item.Clear();
            }
        }

        /// <summary>
        /// 设置动画列表中每个动画的层号
        /// </summary>
        /// <param name="sAnimationIDList"></param>
        /// <returns></returns>
        public int SetAllAnimationModelsLayerNum(string sAnimationIDList)
        {
            if (sAnimationIDList == null)
            {
                return 0;
            }

            // IDs must be separated by single spaces. Convert.ToInt32 throws on any part that is
            // not an integer, including the empty parts left by extra spaces.
            string[] ids = sAnimationIDList.Split(new char[] { ' ' });
            int layerNum = 0;
            for (int i = 0; i < ids.Count(); i++)
            {
                int aniID = Convert.ToInt32(ids[i]);
                AnimationModel animationModel = AllAnimationModels.Find(e => e.Animation_ID == aniID);
                if (animationModel!=null)
                {
                    // Each CLICK opens a new layer and takes the new number. Other events stay on
                    // the current layer. Example: "5 6 7 8" with 7 a CLICK gives layers 0, 0, 1,
                    // 1.
                    if (animationModel.Animation_Event != AnimationEvent.CLICK)
                    {
                        animationModel.Layer_Num = layerNum;
                    }
                    else
                    {
                        layerNum++;
                        animationModel.Layer_Num = layerNum;
                    }
                }
            }

            // Returns the number of layers, which is 2 in that example. A null list returns 0, and
            // IDs that are not found are skipped.
            return layerNum + 1;
        }

        /// <summary>
        /// 创建总的动画集合
        /// </summary>
        public void CreateAllCollections()
        {
            AllCollections = new List<List<AnimationCollection>>();

            List<AnimationModel> beginNodes = new List<AnimationModel>();


            //找出加载开始的节点集合
            foreach (var item in AllAnimationModels)
            {
                if (item.Animation_Event == AnimationEvent.LOAD_PAGE)
                {
                    beginNodes.Add(item);
                }
            }

            //生成加载动画集合
            List<AnimationCollection> loadCollection = CreateCollections(beginNodes, 1);
            // Group 0 holds load steps and group 1 holds click steps. Both chains are numbered
            // from step 1.
            AllCollections.Add(loadCollection);


            List<AnimationModel> clickbeginNodes = new List<AnimationModel>();

            //找出点击开始的节点集合
            foreach (var item in AllAnimationModels)
            {
                if (item.Animation_Event == AnimationEvent.CLICK)
                {
                    clickbeginNodes.Add(item);
                }
            }

            //生成点击动画集合
            List<AnimationCollection> clickCollection = CreateCollections(clickbeginNodes, 1);
            AllCollections.Add(clickCollection);

            //去除每一步中重复的动画
            RegulateCollection();

        }

        /// <summary>
        /// 根据图层排序好的动画列表创建动画集合
        /// </summary>
        /// <param name="AllAnimationModels"></param>
        /// <param name="sAnimationIDList"></param>
        public void CreateAllCollectionsByIDList(List<AnimationModel> AllAnimationModels, string sAnimationIDList)
        {
            // The parameter hides the AllAnimationModels property, so the reordered list and the
            // Step_Num and Layer_Num values below come from the argument. The property list is not
            // replaced.
            AllAnimationModels = ReArrAllAnimationModels(AllAnimationModels, sAnimationIDList);
            // As in CreateAllCollections, the groups of an earlier build or reset are replaced.
            AllCollections = new List<List<AnimationCollection>>();

            int stepNum = 1;
            // The most steps reached before a later loaded animation went back to step 1.
            int layerStepNum = 1;
            int layerNum = 0;
            int maxLayerNum = 0;
            List<int> recordStepList = new List<int>();
            // The list arrives with load sections first, then click sections. Each LOAD_PAGE
            // restarts at step 1, each AFTER moves one step on, and each WITH stays on the current
            // step.
            foreach (var item in AllAnimationModels)
            {
                if (item.Animation_Event == AnimationEvent.CLICK)
                {
                    // Closes the current layer by recording its step count, the larger of the
                    // current chain and any earlier chain. The first CLICK always closes layer 0.
                    recordStepList.Add(Math.Max(layerStepNum, stepNum));
                    layerStepNum = 1;
                    layerNum++;
                    item.Step_Num = 1;
                    stepNum = 1;
                }
                else if (item.Animation_Event == AnimationEvent.WITH_LAST_ANIMATION)
                {
                    item.Step_Num = stepNum;
                }
                else if (item.Animation_Event == AnimationEvent.AFTER_LAST_ANIMATION)
                {
                    stepNum++;
                    item.Step_Num = stepNum;
                }
                else if (item.Animation_Event == AnimationEvent.LOAD_PAGE)
                {
                    item.Step_Num = 1;
                    // Example: LOAD, AFTER, AFTER, LOAD, WITH, CLICK, AFTER gives steps 1, 2, 3,
                    // 1, 1 | 1, 2. Layer 0 keeps 3 steps and layer 1 keeps 2.
                    layerStepNum = Math.Max(layerStepNum, stepNum);
                    stepNum = 1;
                }
                item.Layer_Num = layerNum;
            }
            // Records the last layer, so recordStepList has one entry per layer, maxLayerNum of
            // them.
            recordStepList.Add(Math.Max(layerStepNum, stepNum));
            maxLayerNum = layerNum + 1;

            List<AnimationCollection> layerCollections;
            //按层生成动画集合
            for (int i = 0; i < maxLayerNum; i++)
            {
                layerCollections = new List<AnimationCollection>();
                for (int j = 1; j <= recordStepList[i]; j++)
                {
                    // Gathers every model of layer i on step j, so parallel load chains that share
                    // a step number end up in the same collection.
                    var stepModels = AllAnimationModels.FindAll(e=>e.Layer_Num == i && e.Step_Num == j);
                    AnimationCollection collection = new AnimationCollection();
                    collection.Step = j;
                    collection.Collections = stepModels;
                    layerCollections.Add(collection);
                }
                AllCollections.Add(layerCollections);
            }
            RegulateCollection();
        }


        /// <summary>
        /// 根据标注的动画ID序列重新排列整个列表
        /// </summary>
        /// <param name="AllAnimationModels"></param>
        /// <param name="sAnimationIDList"></param>
        /// <returns></returns>
        public List<AnimationModel> ReArrAllAnimationModels(List<AnimationModel> AllAnimationModels, string sAnimationIDList)
        {
            List<AnimationModel> orderedList = new List<AnimationModel>();
            if (sAnimationIDList == null)
            {
                // With no ID string, the input list is returned in its own order, unchanged.
                return AllAnimationModels;
            }
            //重新排列动画列表
            string[] ids = sAnimationIDList.Split(new char[] { ' ' });
            int[] animationIDs = new int[ids.Count()];
            for (int i = 0; i < animationIDs.Count(); i++)
            {
                animationIDs[i] = Convert.ToInt32(ids[i]);
                AnimationModel animationModel = AllAnimationModels.Find(e => e.Animation_ID == animationIDs[i]);
                if (animationModel != null)
                {
                    // Links each found model to the ID just before it in the string, and the first
                    // model to itself. The previous ID is used even when no model has that ID.
                    animationModel.Related_Animation_ID = i == 0 ? animationIDs[i] : animationIDs[i - 1];
                    orderedList.Add(animationModel);
                }
            }

            //按加载和点击分组，加载动画排在点击动画之前
            List<AnimationModel> sameTypeList = new List<AnimationModel>();
            List<List<AnimationModel>> groups = new List<List<AnimationModel>>();
            List<AnimationModel> currentGroup = null;
            foreach (var item in orderedList)
            {
                // A LOAD_PAGE or CLICK starts a new section, and the WITH and AFTER models that
                // follow are added to it.
                if (item.Animation_Event == AnimationEvent.LOAD_PAGE || 
                    item.Animation_Event == AnimationEvent.CLICK)
                {
                    if (currentGroup != null)
                    {
                        groups.Add(currentGroup);
                    }
                    currentGroup = new List<AnimationModel>();
                    currentGroup.Add(item);
                }
                else
                {
                    currentGroup.Add(item);
                }
            }
            groups.Add(currentGroup);

            List<AnimationModel> load = new List<AnimationModel>();
            List<AnimationModel> click = new List<AnimationModel>();
            // Whole sections are moved so that all load sections come before all click sections.
            // Within each kind, sections keep their order from the string.
            foreach (var group in groups)
            {
                if (group[0].Animation_Event == AnimationEvent.LOAD_PAGE)
                {
                    load.AddRange(group);
                }
                if (group[0].Animation_Event == AnimationEvent.CLICK)
                {
                    click.AddRange(group);
                }             
            }

            sameTypeList.AddRange(load);
            sameTypeList.AddRange(click);
            return sameTypeList;
        }



        /// <summary>
        /// 正规化动画集合，使得集合中没有重复的动画
        /// </summary>
        public void RegulateCollection()
        {
            foreach (var group in AllCollections)
            {
                foreach (var collection in group)
                {
                    // Duplicates are removed with AnimationModelComparer. Only the first model of
                    // each equal set is kept.
                    var distinctModels = collection.Collections.Distinct(new AnimationModelComparer()).ToList();
                    List<AnimationModel> regulated = new List<AnimationModel>();
                    foreach (var model in distinctModels)
                    {
                        // Each kept entry is replaced by the first kept entry with the same
                        // Control_ID, so the list length stays the same. A control with several
                        // models in one step ends up listing its first model several times.
                        regulated.Add(distinctModels.Find(e => e.Control_ID == model.Control_ID));
                    }
                    collection.Collections = regulated;
                }
            }           
        }

    }
}
