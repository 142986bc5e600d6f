/*
 * A transition effect backed by a fade UI that is created on the transitions layer at
 * construction. The In and Out actions start the UI's animation, and the matching update methods
 * report completion once the UI says it is over. If the UI could not be created, they report
 * completion at once, so the transition is not held up.
 */
using UnityEngine;

namespace LorbeVik
{
    public class FadeInOutEffect : TransformEffect
    {
        private UITransitionsFade ui = null;

        public FadeInOutEffect()
        {
            ui = Singleton<UIHandler>.Instance.CreateUI<UITransitionsFade, UITransitionsFadeMono>(EUIDepth.Transitions);
            if (ui == null)
            {
                Debug.LogError(string.Empty);
                return;
            }
        }
        
        public override void DoInAction()
        {
            if (ui == null) return;
            
            ui.ActionIn();
        }

        public override void DoInUpdate()
        {
            if (ui != null && !ui.IsOver)
                return;

            NotifyInOver();
        }

        public override void DoOutAction()
        {
            if (ui == null) return;
            ui.ActionOut();
        }

        public override void DoOutUpdate()
        {
            if (ui != null && !ui.IsOver)
                return;

            NotifyOutOver();
        }

        public override void Destroy()
        {
            if (ui == null) return;
            ui.Close();
        }
    }
}
