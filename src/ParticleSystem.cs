/*
 * Bursts of particles from a fixed pool: the constructor makes every particle once, AddParticles
 * wakes free ones at a point with random speed, spin, life and size, Update moves them and retires
 * those past their lifetime, and Draw paints the live ones into a batch the caller has begun.
 * Update returns false once no particle is live.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using MelraRel.Android.GameFramework.XNA.Graphics;
using SystemData;

namespace MelraRel.PopStar
{
    /// <summary>
    /// 粒子爆炸特效: 在一点爆发一批粒子, 粒子飞散、旋转、淡出, 全部消失后结束
    /// </summary>
    public class ParticleSystem
    {
        /// <summary>
        /// Particle is a class, not a struct, so the changes made through foreach in AddParticles
        /// and Update stay in the array.
        /// </summary>
        class Particle
        {
            public Vector2 Position;
            public Vector2 Velocity;
            public Vector2 Acceleration;
            public float Lifetime;
            public float TimeSinceStart;
            public float Scale;
            public float Rotation;
            public float RotationSpeed;
            public Color Color;
            public bool Active;
        }

        BulletEffect settings;

        Texture2D texture;

        Vector2 origin;

        Particle[] particles;

        /// <param name="howManyEffects">同时存在的爆发次数</param>
        /// <param name="settings">粒子参数 (EffectData.xml)</param>
        /// <param name="textureFilename">Textures 下的粒子贴图, 如 explosions\yellow</param>
        public ParticleSystem(ContentManager content, int howManyEffects, BulletEffect settings, string textureFilename)
        {
            this.settings = settings;
            texture = content.Load<Texture2D>("Textures\\" + textureFilename);
            // A centre origin makes each particle spin about its middle.
            origin = new Vector2(texture.Width / 2f, texture.Height / 2f);
            // The pool has room for howManyEffects full bursts: 3 bursts with MaxNumParticles 20
            // give 60 particles.
            particles = new Particle[howManyEffects * settings.MaxNumParticles];
            for (int i = 0; i < particles.Length; i++)
            {
                particles[i] = new Particle();
            }
        }

        public void AddParticles(Vector2 where)
        {
            AddParticles(where, Color.White);
        }

        /// <summary>
        /// 在 where 爆发, 粒子染成 color
        /// </summary>
        public void AddParticles(Vector2 where, Color color)
        {
            // The int overload excludes its top value, so the +1 makes Max reachable: Min 10 and
            // Max 20 give 10 to 20 particles. If too few particles are free, the burst is silently
            // smaller.
            int count = RandomFactory.ARandomB(settings.MinNumParticles, settings.MaxNumParticles + 1);
            foreach (Particle p in particles)
            {
                if (count == 0)
                {
                    break;
                }
                if (p.Active)
                {
                    continue;
                }
                float angle = RandomFactory.ARandomB(0f, MathHelper.TwoPi);
                Vector2 direction = new Vector2((float)Math.Cos(angle), (float)Math.Sin(angle));
                p.Position = where;
                p.Velocity = direction * RandomFactory.ARandomB(settings.MinInitialSpeed, settings.MaxInitialSpeed);
                // The acceleration points the same way as the velocity, so a negative one slows
                // the particle and, held long enough, can send it back.
                p.Acceleration = direction * RandomFactory.ARandomB(settings.MinAcceleration, settings.MaxAcceleration);
                p.Lifetime = RandomFactory.ARandomB(settings.MinLifetime, settings.MaxLifetime);
                p.TimeSinceStart = 0;
                p.Scale = RandomFactory.ARandomB(settings.MinScale, settings.MaxScale);
                p.Rotation = RandomFactory.ARandomB(0f, MathHelper.TwoPi);
                p.RotationSpeed = RandomFactory.ARandomB(settings.MinRotationSpeed, settings.MaxRotationSpeed);
                p.Color = color;
                p.Active = true;
                count--;
            }
        }

        /// <summary>
        /// 更新粒子, 还有粒子存在时返回 true
        /// </summary>
        public bool Update(TimeSpan elapsedTime)
        {
            float dt = (float)elapsedTime.TotalSeconds;
            bool alive = false;
            foreach (Particle p in particles)
            {
                if (!p.Active)
                {
                    continue;
                }
                // Velocity is updated first, so the position step already uses the new speed.
                p.Velocity += p.Acceleration * dt;
                p.Position += p.Velocity * dt;
                p.Rotation += p.RotationSpeed * dt;
                p.TimeSinceStart += dt;
                if (p.TimeSinceStart >= p.Lifetime)
                {
                    // The slot is free again for the next AddParticles.
                    p.Active = false;
                }
                else
                {
                    alive = true;
                }
            }
            // This also returns false when no particle was ever added.
            return alive;
        }

        /// <summary>
        /// 在调用者已开始的批次里绘制
        /// </summary>
        public void Draw(AESpriteBatch spriteBatch)
        {
            foreach (Particle p in particles)
            {
                if (!p.Active)
                {
                    continue;
                }
                // 先淡入后淡出, 慢慢变大
                float n = p.TimeSinceStart / p.Lifetime;
                // The alpha follows a parabola: 0 at birth, 1 at half the particle's life and 0 at
                // its end; n of 0.25 gives 0.75.
                float alpha = 4 * n * (1 - n);
                // The particle grows from 75% to 100% of its scale over its life.
                float scale = p.Scale * (0.75f + 0.25f * n);
                spriteBatch.Draw(texture, p.Position, null, p.Color * alpha, p.Rotation, origin, scale, SpriteEffects.None, 0f);
            }
        }
    }
}
