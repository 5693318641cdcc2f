///<summary>Singleton resources manager </summary>
///
///<remarks>Stores and manages resources, such as coins and energy.</remarks>
public class ResourcesManager : Singleton<ResourcesManager>
{
    //properties
    private int coins;
    private int energy;
    private int upgradePoints;
    /// <summary>
    /// Cap used by the Energy setter; OverdoseEnergy writes past it.
    /// </summary>
    private int maxEnergy = 10;

    public void Awake()
    {
        // A second manager destroys its own GameObject so that the existing Instance is the one
        // kept.
        if (ResourcesManager.Instance != null && ResourcesManager.Instance != this)
        {
            Destroy(gameObject);
        }

        DontDestroyOnLoad(gameObject);
    }
    
    //getters and setters
    
    #region Resource managment
    //Property for coins
    public int Coins
    {
        get
        {
            return coins;
        }
        // Assigning always raises OnCoinsChange with the new value, even if it equals the old one.
        set
        {
            coins = value;
            if (OnCoinsChange != null)
                OnCoinsChange(value);
        }
    }

    public int Energy
    {
        get
        {
            return energy;
        }
        set
        {
            var newValue = value;
            // Increases are capped at MaxEnergy, but a value already above the cap is kept rather
            // than lowered. With MaxEnergy 10: energy 8 set to 13 becomes 10; energy 12 set to 15
            // stays 12; any decrease, such as 12 set to 11, is stored as given.
            if (newValue > MaxEnergy && newValue >= Energy)
            {
                if (Energy < MaxEnergy)
                    newValue = MaxEnergy;
                else
                    newValue = Energy;
            }
            energy = newValue;
            if (OnEnergyChange != null)
                OnEnergyChange(energy);
        }
    }

    /// <summary>
    /// Writes energy with no cap check, so it can push energy above MaxEnergy; the Energy setter
    /// then keeps that surplus until it is spent.
    /// </summary>
    public int OverdoseEnergy
    {
        get
        {
            return energy;
        }
        set
        {
            energy = value;
            
            if (OnEnergyChange != null)
                OnEnergyChange(value);
            
        }
    }

    public int MaxEnergy
    {
        get
        {
            return maxEnergy;
        }
        set
        {
            maxEnergy = value;
        }
    }
    
    ///<summary>
    /// Get or set upgrade points.
    ///</summary>
    public int XPPoints
    {
        get
        {
            return upgradePoints;
        }
        // Raises OnUpgradePointsChange on every assignment.
        set
        {
            upgradePoints = value;
            OnUpgradePointsChange(value);
        }
    }

    /// <summary>
    /// The events start with an empty delegate, so raising them with no subscribers does nothing.
    /// </summary>
    public static event PropertyChangeAction OnCoinsChange = delegate {};
    public static event PropertyChangeAction OnEnergyChange = delegate {};
    public static event PropertyChangeAction OnUpgradePointsChange = delegate {};

    public delegate void PropertyChangeAction(int newValue);
    public delegate void PropertyChangeActionFloat(float newValue);

    ///<summary>
    /// Add resources from generic type.
    ///</summary> 
    ///<param name="resourceType">ResourceType to add</param>
    ///<param name="quant">quantity of resources</param>
    public void AddGenericResources(ResourcesType resourceType, int quant)
    {
        // Adds go through the property setters, so Energy additions are capped as described on the
        // Energy setter and each change raises its event; an unlisted type adds nothing.
        switch(resourceType)
        {
            case ResourcesType.Coins:
                Coins += quant;
                break;
            case ResourcesType.Energy:
                Energy += quant;
                break;
            case ResourcesType.XPPoints:
                XPPoints += quant;
                break;
        }
    }
    
    ///<summary>
    /// Remove resources from generic type.
    ///</summary> 
    ///<param name="resourceType">ResourceType to remove</param>
    ///<param name="quant">quantity of resources</param>
    public bool SpendGenericResources(ResourcesType resourceType, int quant)
    {
        // Each branch checks the balance before subtracting, so nothing changes and false is
        // returned when funds are short; unlisted types also return false.
        switch(resourceType)
        {
            case ResourcesType.Coins:
                if(Coins >= quant)
                {
                    Coins -= quant;
                    return true;
                }
                else return false;
            case ResourcesType.Energy:
                if(Energy >= quant)
                {
                    Energy -= quant;
                    return true;
                }
                else return false;
            case ResourcesType.XPPoints:
                if(XPPoints >= quant)
                {
                    XPPoints -= quant;
                    return true;
                }
                else return false;
            default:
                return false;
        }
    }
    
    //Public function for removing energy from player
    //Returns false if is not enough. 
    public bool SpendEnergy(int value)
    {
        // Same check as the Energy branch of SpendGenericResources: energy 3 and value 1 leaves 2
        // and returns true, energy 0 returns false.
        if(Energy >= value)
        {
            Energy -= value;
            return true;
        }
        else return false;
    }
    #endregion
}
