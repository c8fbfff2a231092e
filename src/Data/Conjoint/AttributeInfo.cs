using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace BRASATEC.Data.Conjoint
{
    /// <summary>
    /// Passes the index of the attribute that changed.
    /// </summary>
    public delegate void AttributeEventHandler(int att);
    /// <summary>
    /// Passes the attribute index and level index that changed.
    /// </summary>
    public delegate void AttributeLevelEventHandler(int att, int level);

    /// <summary>
    /// The attribute rank ordering method.
    /// </summary>
    public enum AttributeRankOrder
    {
        [Description("None")]
        None,
        [Description("Best to Worst")]
        BestToWorst,
        [Description("Worst to Best")]
        WorstToBest,
    }

    /// <summary>
    /// Provides an interface for the description of conjoint design attributes.
    /// </summary>
    public interface IAttributeInfo
    {
        #region Attribute Definition/Methods

        /// <summary>
        /// Gets the number of attributes.
        /// </summary>
        int AttributeCount { get; }

        /// <summary>
        /// Get a label for an attribute.
        /// </summary>
        /// <param name="iAtt">The attribute index.</param>
        string GetAttributeLabel(int iAtt);

        /// <summary>
        /// Set an attribute label.
        /// </summary>
        /// <param name="iAtt">The attribute index.</param>
        /// <param name="strLabel">The new label.</param>
        /// <returns>True if the label was set.</returns>
        Boolean SetAttributeLabel(int iAtt, String strLabel);

        /// <summary>
        /// Get the coding method for an attribute.
        /// </summary>
        /// <param name="iAtt">The attribute index.</param>
        /// <returns>The attribute coding method.</returns>
        AttributeCodingMethod GetAttributeCodingMethod(int iAtt);

        /// <summary>
        /// Set the coding method for an attribute.
        /// </summary>
        /// <param name="iAtt">The attribute index.</param>
        /// <param name="coding">The new coding method.</param>
        /// <returns>True if the attribute coding method was set.</returns>
        Boolean SetAttributeCodingMethod(int iAtt, AttributeCodingMethod coding);
        
        /// <summary>
        /// Get the rank ordering method for an Attribute.
        /// </summary>
        /// <param name="iAtt">The attribute index.</param>
        /// <returns>The attribute rank ordering method.</returns>
        AttributeRankOrder GetAttributeRankOrder(int iAtt);
        /// <summary>
        /// Set the rank order method for an attribute.
        /// </summary>
        /// <param name="iAtt">The attribute index.</param>
        /// <param name="order">The new rank ordering method.</param>
        /// <returns>True if the attribute rank order was set.</returns>
        Boolean SetAttributeRankOrder(int iAtt, AttributeRankOrder order);

        /// <summary>
        /// Add an attribute.
        /// </summary>
        /// <param name="att">The attribute.</param>
        /// <returns>True if the attribute was added.</returns>
        Boolean AddAttribute(Attribute att);

        /// <summary>
        /// Add an attribute.
        /// </summary>
        /// <param name="strLabel">The attribute label.</param>
        /// <param name="coding">The attribute coding method.</param>
        /// <param name="order">The rank ordering method.</param>
        /// <returns>True if the attribute was added.</returns>
        Boolean AddAttribute(String strLabel, AttributeCodingMethod coding, AttributeRankOrder order);
        /// <summary>
        /// Remove an attribute.
        /// </summary>
        /// <param name="iAtt">The attribute index.</param>
        /// <returns>True if the attribute was removed.</returns>
        Boolean RemoveAttribute(Int32 iAtt);

        /// <summary>
        /// Get a human readable summary of attribute terms.
        /// </summary>
        /// <param name="iAtt">The attribute to get the summary for.</param>
        /// <returns>The attribute summary.</returns>
        string GetAttributeSummary(int iAtt);

        #region Events

        /// <summary>
        /// Signals that an attribute label has changed.
        /// </summary>
        event AttributeEventHandler AttributeLabelChanged;

        /// <summary>
        /// Signals that an attribute coding method has changed.
        /// </summary>
        event AttributeEventHandler AttributeCodingMethodChanged;

        /// <summary>
        /// Signals that an attribute rank ordering method has changed.
        /// </summary>
        event AttributeEventHandler AttributeRankOrderChanged;

        #endregion Events

        #endregion Attribute Definition

        #region Attribute Level Methods

        /// <summary>
        /// Gets the number of levels for a particular attribute.
        /// </summary>
        /// <param name="iAtt">The attribute index.</param>
        /// <returns>The number of levels.</returns>
        int GetAttributeLevelCount(int iAtt);

        /// <summary>
        /// Get the attribute level labels for a specified attribute.
        /// </summary>
        /// <param name="iAtt">The attribute.</param>
        /// <returns>The attribute level labels.</returns>
        IEnumerable<String> GetAttributeLevelLabels(Int32 iAtt);

        /// <summary>
        /// Get the attribute level values for a specified attribute.
        /// </summary>
        /// <param name="iAtt">The attribute.</param>
        /// <param name="bCenter">Whether to return the level as centered.</param>
        /// <returns>The attribute level values.</returns>
        IEnumerable<double> GetAttributeLevelValues(Int32 iAtt, Boolean bCenter = false);

        /// <summary>
        /// Gets an attribute level label.
        /// </summary>
        /// <param name="iAtt">The attribute index.</param>
        /// <param name="iLev">The level index.</param>
        /// <returns>The attribute label.</returns>
        String GetAttributeLevelLabel(Int32 iAtt, Int32 iLev);

        /// <summary>
        /// Sets an attribute level label.
        /// </summary>
        /// <param name="iAtt">The attribute index.</param>
        /// <param name="iLev">The level index.</param>
        /// <param name="strLabel">The new label.</param>
        /// <returns>True if the label was set.</returns>
        Boolean SetAttributeLevelLabel(Int32 iAtt, Int32 iLev, String strLabel);

        /// <summary>
        /// Gets an attribute level value.
        /// </summary>
        /// <param name="iAtt">The attribute index.</param>
        /// <param name="iLev">The level index.</param>
        /// <param name="bCenter">Whether to return the level value as centered or not.</param>
        /// <returns>The attribute level value.</returns>
        double GetAttributeLevelValue(Int32 iAtt, Int32 iLev, bool bCenter = false);

        /// <summary>
        /// Sets an attribute level value
        /// </summary>
        /// <param name="iAtt">The attribute index.</param>
        /// <param name="iLev">The level index.</param>
        /// <param name="dValue">The new value.</param>
        /// <returns>True if the level value was set.</returns>
        Boolean SetAttributeLevelValue(Int32 iAtt, Int32 iLev, double dValue);

        /// <summary>
        /// Add an attribute level.
        /// </summary>
        /// <param name="iAtt">The attribute index.</param>
        /// <param name="strLabel">The level label.</param>
        /// <param name="dValue">The level value.</param>
        /// <returns>True if the attribute level was added.</returns>
        Boolean AddAttributeLevel(Int32 iAtt, String strLabel, double dValue);

        /// <summary>
        /// Remove an attribute level.
        /// </summary>
        /// <param name="iAtt">The attribute index.</param>
        /// <param name="iLev">The level index.</param>
        /// <returns>True if the attribute level was removed.</returns>
        Boolean RemoveAttributeLevel(Int32 iAtt, Int32 iLev);

        #region Events

        /// <summary>
        /// Signals that an attribute level label has changed.
        /// </summary>
        event AttributeLevelEventHandler AttributeLevelLabelChanged;

        /// <summary>
        /// Signals that an attribute level value has changed.
        /// </summary>
        event AttributeLevelEventHandler AttributeLevelValueChanged;

        #endregion Events

        #endregion Attribute Level Methods

        #region Interactions
        
        /// <summary>
        /// Gets the number of interactions.
        /// </summary>
        int InteractionCount { get; }
        
        /// <summary>
        /// Get an interaction.
        /// </summary>
        /// <param name="iIdx">The interaction index.</param>
        /// <param name="iAtt1">The first attribute.</param>
        /// <param name="iAtt2">The second attribute.</param>
        void GetInteraction(int iIdx, ref int iAtt1, ref int iAtt2);

        /// <summary>
        /// Set an interaction.
        /// </summary>
        /// <param name="iIdx">The interaction index.</param>
        /// <param name="iAtt1">The first attribute.</param>
        /// <param name="iAtt2">The second attribute.</param>
        /// <returns>True if the interaction was set.</returns>
        bool SetInteraction(Int32 iIdx, Int32 iAtt1, Int32 iAtt2);

        /// <summary>
        /// Add an interaction.
        /// </summary>
        /// <param name="iAtt1">The first attribute.</param>
        /// <param name="iAtt2">The second attribute.</param>
        /// <returns>True if the interaction was added.</returns>
        bool AddInteraction(Int32 iAtt1, Int32 iAtt2);

        /// <summary>
        /// Remove an interaction.
        /// </summary>
        /// <param name="iIdx">The interaction index.</param>
        /// <returns>True if the interaction was removed.</returns>
        bool RemoveInteraction(Int32 iIdx);
        
        /// <summary>
        /// Does an interaction exist between two attributes?
        /// </summary>
        /// <param name="iAtt1">The first attribute.</param>
        /// <param name="iAtt2">The second attribute.</param>
        /// <returns>True if the interaction exists.</returns>
        bool DoesInteractionExist(Int32 iAtt1, Int32 iAtt2);

        /// <summary>
        /// Gets an interaction index for two attribute indices.
        /// </summary>
        /// <param name="iAtt1">The first attribute index.</param>
        /// <param name="iAtt2">The second attribute index.</param>
        /// <returns>The interaction index.</returns>
        Int32 GetInteractionIdx(Int32 iAtt1, Int32 iAtt2);

        /// <summary>
        /// Gets the number of terms in an interaction.
        /// </summary>
        /// <param name="iIdx">The interaction index.</param>
        /// <returns>The number of terms in the interaction.</returns>
        Int32 GetInteractionTermCount(Int32 iIdx);

        /// <summary>
        /// Gets the number of terms in an attribute interaction.
        /// </summary>
        /// <param name="iAtt1">The first attribute.</param>
        /// <param name="iAtt2">The second attribute.</param>
        /// <returns>The number of terms defining the interaction.</returns>
        Int32 GetInteractionTermCount(Int32 iAtt1, Int32 iAtt2);

        /// <summary>
        /// Get the total number of terms that all interactions define.
        /// </summary>
        /// <returns>The number of terms all interactions define.</returns>
        Int32 GetTotalInteractionTerms();

        #endregion Interactions

        #region Misc.

        /// <summary>
        /// Lets a model restrict which attribute coding methods can be chosen.
        /// </summary>
        IEnumerable<AttributeCodingMethod> AvailableCodingMethods { get; set; }

        /// <summary>
        /// Get the number of coded variables that an attribute defines.
        /// </summary>
        /// <param name="iAtt">The attribute index.</param>
        /// <returns>The number of coded variables.</returns>
        int GetCodedParameterCount(int iAtt, VariableCodingMethod varcoding, bool bExpanded);

        /// <summary>
        /// Total coded parameter count over all attributes; bIncludeNone adds a none term.
        /// </summary>
        int GetCodedParameterCount(VariableCodingMethod varcoding, bool bExpanded, Boolean bIncludeNone = false);

        #endregion Misc.
    }
}
